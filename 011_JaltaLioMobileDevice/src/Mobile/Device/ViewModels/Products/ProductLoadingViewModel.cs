/*
 * Tracks product synchronization as an integer percentage and offers a retry command. Callers
 * attach and detach the progress handler with the public subscribe and unsubscribe methods. The
 * retry command also subscribes for the length of its own run. A failed retry sets
 * SyncErrorOccurred and logs the exception. Progress is always reset to 0 when a retry ends.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using Prism.Mvvm;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.ViewModels.Products
{
    public class ProductLoadingViewModel : BindableBase
    {
        private readonly IVendorProductSynchronizer _vendorProductSynchronizer;
        private readonly ILogger _logger;
        private int _syncPercentLoaded;
        private bool _syncErrorOccurred;
        
        public ProductLoadingViewModel()
        {
            // The synchronizer and logger come from the Prism container locator, since the
            // constructor takes no parameters.
            _vendorProductSynchronizer = ContainerLocator.Current.Resolve<IVendorProductSynchronizer>();
            _logger = ContainerLocator.Current.Resolve<ILogger>();
            SyncRetryCommand = new AsyncCommand(execute: OnSyncRetryCommand);
        }

        public AsyncCommand SyncRetryCommand { get; }

        public int SyncPercentLoaded
        {
            get => _syncPercentLoaded;
            set => SetProperty(ref _syncPercentLoaded, value);
        }

        public bool SyncErrorOccurred
        {
            get => _syncErrorOccurred;
            set
            {
                SetProperty(ref _syncErrorOccurred, value);
                // Raised on every set, so controls bound to the retry command re-query whether it
                // can run each time the error flag changes.
                SyncRetryCommand.RaiseCanExecuteChanged();
            }
        }

        public void SubscribeOnProductsSyncProcess()
        {
            // Events allow the same handler to be added more than once. Subscribing twice makes
            // each progress event run the handler twice, and one unsubscribe removes only one
            // copy.
            _vendorProductSynchronizer.LoadingProgressChanged += VendorProductSynchronizerOnLoadingProgressChanged;
        }

        public void UnsubscribeFromProductsSyncProcess()
        {
            _vendorProductSynchronizer.LoadingProgressChanged -= VendorProductSynchronizerOnLoadingProgressChanged;
        }

        private void VendorProductSynchronizerOnLoadingProgressChanged(
            object sender,
            Application.Core.Models.Portions.ProcessLoading e)
        {
            // The cast truncates: for example, 2 of 3 gives 66.67, which becomes 66.
            SyncPercentLoaded = (int) ((double) e.LoadedCount / e.TotalCount * 100);
        }
        
        private async Task OnSyncRetryCommand()
        {
            try
            {
                // Since command can be called again,
                // - we should repeate subscription on products sync
                // - clear flag products synch is failed
                SubscribeOnProductsSyncProcess();
                SyncErrorOccurred = false;

                await _vendorProductSynchronizer.SyncAsync(true);
            }
    
            catch (Exception exc)
            {
                // Setting the flag also raises CanExecuteChanged on the retry command through the
                // property setter.
                SyncErrorOccurred = true;

                _logger.LogError(exc,
                    LoggingMessages.Error.csErrorOccuredDuringOperation,
                    nameof(OnSyncRetryCommand));
            }
            finally
            {
                // Since command can be called again,
                // - clear progress bar state
                // - unsubsribe from product sync loading progress changing
                SyncPercentLoaded = 0;
                // Runs after success or failure alike, so the progress bar is back at 0 and this
                // run's subscription is removed.
                UnsubscribeFromProductsSyncProcess();
            }
        }
    }
}
