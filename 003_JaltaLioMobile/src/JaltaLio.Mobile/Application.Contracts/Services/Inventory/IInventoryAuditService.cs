using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Inventory
{
    /// <summary>
    /// Read and cleanup tags
    /// </summary>
    public interface IInventoryAuditService
    {
        /// <summary>
        /// Returns no result.
        /// </summary>
        Task ExecuteInventoryAudit();
    }
}
