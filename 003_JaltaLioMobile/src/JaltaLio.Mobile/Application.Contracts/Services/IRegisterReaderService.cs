/*
 * Declares a synchronous Initialize and an async registration by serial number, model and firmware
 * version.
 */
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IRegisterReaderService
    {
        void Initialize();

        Task RegisterReaderAsync(string serialNumber, string readerModel, string firmwareVersion);
    }
}
