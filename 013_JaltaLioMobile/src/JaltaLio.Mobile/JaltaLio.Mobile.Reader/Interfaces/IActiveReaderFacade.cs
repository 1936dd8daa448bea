/*
 * Declares a check for an active reader connection that may show an alert, and async setup of a
 * new connection.
 */
using System.Threading.Tasks;
using JaltaLio.Mobile.Reader.Interfaces;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IActiveReaderFacade
    {
        bool CheckActiveReaderConnectionAndShowAlertIfNoAny();

        Task InitializeNewConnectionAsync();
    }
}
