/*
 * Adds a synchronous Initialize and async sleep and restore to IReaderTerminator, so implementers
 * also supply Terminate.
 */
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderInitializer : IReaderTerminator
    {
        void Initialize();

        Task SleepAsync();

        Task RestoreAsync();
    }
}
