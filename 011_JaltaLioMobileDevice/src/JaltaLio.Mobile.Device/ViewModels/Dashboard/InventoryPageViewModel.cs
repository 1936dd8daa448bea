/*
 * Loads the inventory items for the accepted location and the chosen check mode, and exposes them
 * as a list plus a summed quantity. It reloads on pull-to-refresh, on a location change and on a
 * mode change. Every reload goes through OnPullRefreshCommand, which shows an alert instead of
 * loading when no location is accepted. LoadedInventories therefore only ever runs with a location
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Prism.Commands;
using Prism.Navigation;

using JaltaLio.API.Models.Inventory;
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Inventory;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Device.ViewModels.Locations;

namespace JaltaLio.Mobile.ViewModels.Dashboard
{
    public class InventoryPageViewModel : ViewModelLocationBase
    {
        private readonly IInventoryService _inventoryService;

        private List<InventoryItemResponseModel> _products;
        private InventoryItemResponseModel _selectedInventory;
        /// <summary>
        /// Default mode for the first load is CheckOut, and items are fetched for this mode.
        /// </summary>
        private TagInventoryMode _mode = TagInventoryMode.CheckOut;
        /// <summary>
        /// Sum of Quantity over all loaded items, not the number of rows; it is zero when nothing
        /// is loaded.
        /// </summary>
        private long _total;
        private bool _isLocationsOpen;

        public DelegateCommand PullRefreshCommand { get; set; }

        public List<InventoryItemResponseModel> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        public long Total
        {
            get => _total;
            set => SetProperty(ref _total, value);
        }

        public bool IsLocationsOpen
        {
            get => _isLocationsOpen;
            set => SetProperty(ref _isLocationsOpen, value);
        }

        public InventoryItemResponseModel SelectedInventory
        {
            get => _selectedInventory;
            set => SetProperty(ref _selectedInventory, value);
        }

        public TagInventoryMode Mode
        {
            get => _mode;
            set
            {
                SetProperty(ref _mode, value);
                // Any assignment reloads while a location is accepted; without one the mode is
                // only stored, so changing it raises no select-location alert.
                if(AcceptedSelectedLocation is not null)
                    OnPullRefreshCommand();
            }
        }

        public InventoryPageViewModel(IViewModelBaseFacade viewModelFacade,
            IInventoryService inventoryService) : base(viewModelFacade)
        {
            _inventoryService = inventoryService;

            Title = _translationService.Translate(TranslationConstants.csInventory);

            PullRefreshCommand = new DelegateCommand(OnPullRefreshCommand);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Started without awaiting, so navigation completes before location setup finishes.
            SetupLocationAsync(true, int.MinValue).SafeFireAndForget(false, null);
        }

        protected override void OnAcceptedSelectedLocationChanged(LocationViewModel newLocation)
        {
            OnPullRefreshCommand();
        }

        private void InitProducts(IReadOnlyList<InventoryItemResponseModel> products)
        {
            // Both values are reset first, so a null result from the service leaves an empty state
            // rather than the previous load's items. Example: quantities 2, 3 and 5 give Total 10.
            Products = null;
            Total = 0;

            if(products is not null)
            {
                Products = products.ToList();
                Total = Products.Sum(i => i.Quantity);
            }
        }

        private async Task LoadedInventories()
        {
            InitProducts(await _inventoryService.GetAll(AcceptedSelectedLocation.Model, Mode));
        }

        /// <summary>
        /// Обновление списка Inventories
        /// </summary>
        private async void OnPullRefreshCommand()
        {
            IsBusy = true;

            try
            {
                // Checked here rather than in LoadedInventories, which dereferences
                // AcceptedSelectedLocation without a null check.
                if(AcceptedSelectedLocation is not null)
                {
                    await LoadedInventories();
                }
                else
                {
                    await _alertService.ShowAsync(_translationService.Translate(TranslationConstants.csSelectLocation));
                }
            }
            finally
            {
                // Reset in finally so the busy indicator clears even when the service call or the
                // alert throws.
                IsBusy = false;
            }
        }
    }
}
