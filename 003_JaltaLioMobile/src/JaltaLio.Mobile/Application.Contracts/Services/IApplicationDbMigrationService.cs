/*
 * Declares a single awaited local database migration call.
 */
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IApplicationDbMigrationService
    {
        Task MigrateDatabaseIfNecessary();
    }
}
