/*
 * Declares one asynchronous sleep operation.
 */
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderSleepService
    {
        Task SleepAsync();
    }
}
