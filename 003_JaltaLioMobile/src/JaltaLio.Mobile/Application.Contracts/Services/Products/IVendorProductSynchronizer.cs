/*
 * Declares product sync with a force flag that defaults to false, an awaited stop, and progress
 * reports through LoadingProgressChanged.
 */
using JaltaLio.Mobile.Application.Core.Models.Portions;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Products
{
    public interface IVendorProductSynchronizer
    {
        event System.EventHandler<ProcessLoading> LoadingProgressChanged;

        Task SyncAsync(bool force = false);

        Task StopAsync();
    }
}
