/*
 * Popup view model that loads data when it appears and closes itself on success. If the flag is
 * set, inventory loads first; the product cache always loads. Product synchronization starts at
 * once and runs alongside the inventory load. Its progress events are only listened to after the
 * inventory phase. A single handler turns progress events into a percentage and a total.
 * AreProductsLoading tells that handler which total to update. If inventory fails, product sync is
 * stopped and the popup stays open with IsError set, so LoadDataCommand can be run again.
 */
using System;
using System.Threading.Tasks;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Application.Core.Models.Portions;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Prism.Ioc;

namespace JaltaLio.Mobile.Device.ViewModels.PopUps
{
    public class DataLoadingPopupViewModel : PopUpViewModelBase
    {
        private readonly ILoadInventoryService _loadInventoryService;
        private readonly IVendorProductSynchronizer _productSynchronizer;
        private bool _needLoadInventory;
        private bool _areProductsLoading;
        private double _dataLoadingProgress;
        private int _inventoryTagsTotalCount;
        private int _productsTotalCount;
        private bool _isError;
        private bool _isInventoryLoaded;
        private bool _isProductsLoaded;

        /// <summary>
        /// The services come from the Prism container locator, not from constructor parameters. The
        /// caller only supplies the title and the inventory flag.
        /// </summary>
        public DataLoadingPopupViewModel(string title, bool needLoadInventory)
        {
            _loadInventoryService = ContainerLocator.Current.Resolve<ILoadInventoryService>();
            _productSynchronizer = ContainerLocator.Current.Resolve<IVendorProductSynchronizer>();

            Title = title;
            NeedLoadInventory = needLoadInventory;
            LoadDataCommand = new AsyncCommand(execute: OnLoadDataCommand);
        }

        public AsyncCommand LoadDataCommand { get; }

        public bool NeedLoadInventory
        {
            get => _needLoadInventory;
            private set => SetProperty(ref _needLoadInventory, value);
        }

        /// <summary>
        /// Are products loading flag.
        /// <para>Swiitching to true after checking status if inventory is loaded.</para>
        /// <para>Since we need to know who is updating us with the data, inventory or products.</para>
        /// </summary>
        public bool AreProductsLoading
        {
            get => _areProductsLoading;
            private set => SetProperty(ref _areProductsLoading, value);
        }

        public double DataLoadingProgress
        {
            get => _dataLoadingProgress;
            set => SetProperty(ref _dataLoadingProgress, value);
        }

        public int InventoryTagsTotalCount
        {
            get => _inventoryTagsTotalCount;
            set => SetProperty(ref _inventoryTagsTotalCount, value);
        }

        public int ProductsTotalCount
        {
            get => _productsTotalCount;
            set => SetProperty(ref _productsTotalCount, value);
        }

        public bool IsError
        {
            get => _isError;
            private set => SetProperty(ref _isError, value);
        }

        public bool IsInventoryLoaded
        {
            get => _isInventoryLoaded;
            private set => SetProperty(ref _isInventoryLoaded, value);
        }

        public bool IsProductsLoaded
        {
            get => _isProductsLoaded;
            private set => SetProperty(ref _isProductsLoaded, value);
        }

        /// <summary>
        /// Loading starts each time the popup appears. The method is async void, so whoever raises
        /// the event does not wait for loading to finish.
        /// </summary>
        public override async void OnPopupAppearing()
        {
            await LoadDataCommand.ExecuteAsync();
        }

        private void OnDataLoadingUpdate(object sender, ProcessLoading processing)
        {
            IsLoading = true;
            // Gives a percentage from 0 to 100; for example, 30 of 120 loaded gives 25. With a
            // TotalCount of 0, the double division produces NaN or Infinity instead of throwing.
            DataLoadingProgress = (double)processing.LoadedCount / (double)processing.TotalCount * 100;

            // AreProductsLoading is only set once the inventory phase is over. Events before that
            // point update the inventory total; events after it update the product total.
            if (AreProductsLoading)
            {
                ProductsTotalCount = processing.TotalCount;
                return;
            }

            InventoryTagsTotalCount = processing.TotalCount;
        }

        private async Task OnLoadDataCommand()
        {
            // Since command can be executed multiple times
            // - we should flush errors state.
            IsError = false;

            // Since command can be executed multiple times
            // - we should flush sub-view data loaded state.
            IsInventoryLoaded = false;
            IsProductsLoaded = false;

            // Starting products caching.
            // Product synchronizer handles all the exceptions inside.
            var productLoadingTask = _productSynchronizer.SyncAsync(false);

            // First loading inventory data.
            if (NeedLoadInventory)
            {
                try
                {
                    // The subscription is made before the flow starts so that early progress
                    // events reach the handler. The finally block removes it whatever the outcome.
                    _loadInventoryService.LoadingProgressChanged += OnDataLoadingUpdate;
                    await _loadInventoryService.StartLoadInventoryFlow();
                    IsInventoryLoaded = true;
                }
                catch (Exception exc)
                {
                    IsError = true;
                    _logger.LogError(exc, "Error during inventory loading", nameof(OnLoadDataCommand));
                }
                finally
                {
                    _loadInventoryService.LoadingProgressChanged -= OnDataLoadingUpdate;
                    // The shared progress bar goes back to 0 so the product phase starts from an
                    // empty bar.
                    DataLoadingProgress = 0;
                }

                // After an inventory failure, loading stops and the running product sync is asked
                // to stop. The method then returns without closing, leaving IsError true for the
                // view.
                if (IsError)
                {
                    IsLoading = false;

                    await _productSynchronizer.StopAsync();

                    return;
                }
            }

            try
            {
                // Awaiting products loading.
                // Product synchronizer handles all the exceptions inside.
                _productSynchronizer.LoadingProgressChanged += OnDataLoadingUpdate;
                // Set before awaiting so that product events arriving from now on update
                // ProductsTotalCount and not the inventory total.
                AreProductsLoading = true;
                await productLoadingTask;
                IsProductsLoaded = true;
            }
            catch (Exception exc)
            {
                IsError = true;
                _logger.LogError(exc, "Error during products loading", nameof(OnLoadDataCommand));
            }

            finally
            {
                _productSynchronizer.LoadingProgressChanged -= OnDataLoadingUpdate;

                // Waits one second after the product phase ends, whether it succeeded or failed,
                // before clearing IsLoading.
                await Task.Delay(TimeSpan.FromMilliseconds(1000));
                IsLoading = false;

                // The popup closes only when no error was recorded; after a failure it stays open.
                if (!IsError)
                    CloseCommand.Execute(null);
            }
        }
    }
}
