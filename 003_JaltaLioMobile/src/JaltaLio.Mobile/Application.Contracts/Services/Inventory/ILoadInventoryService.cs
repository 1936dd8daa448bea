/*
 * Declares an awaited inventory loading flow that reports progress through LoadingProgressChanged
 * with ProcessLoading arguments.
 */
using JaltaLio.Mobile.Application.Core.Models.Portions;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Inventory
{
    public interface ILoadInventoryService
    {
        event System.EventHandler<ProcessLoading> LoadingProgressChanged;

        Task StartLoadInventoryFlow();
    }
}
