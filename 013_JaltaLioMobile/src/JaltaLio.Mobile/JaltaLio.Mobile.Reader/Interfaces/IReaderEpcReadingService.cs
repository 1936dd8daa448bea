/*
 * Declares starting EPC scans in a given inventory mode, stopping them, and TID reads either for
 * one EPC or under a cancellation token and delay. Results arrive through EpcReceived.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderEpcReadingService
    {
        event EventHandler<TransponderArgs> EpcReceived;

        Task StartScanEpcs(InventoryCommandMode inventoryMode);

        Task StopScanEpcs();

        Task ReadTidByEpcAsync(string epc);

        Task StartReadingTidAsync(CancellationToken cancellationToken, TimeSpan delay);
    }
}
