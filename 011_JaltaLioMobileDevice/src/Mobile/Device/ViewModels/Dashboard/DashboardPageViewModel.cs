/*
 * Drives the dashboard screen by turning a tapped dashboard item into one navigation call. Each
 * time the page is shown, it also starts a background vendor product sync, and it lets the user
 * switch vendor when switching is possible. The title shows the current vendor's name, or a
 * translated label when no vendor is set. IsBusy is set for the whole of a navigation, so a second
 * tap during it is dropped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Common;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard
{
    public class DashboardPageViewModel : ViewModelBase
    {
        private readonly IVendorProductSynchronizer _vendorProductSynchronizer;
        private readonly IRegisterReaderService _registerReaderService;

        private bool _isArchiveTagsMenuAvailable;

        public DashboardPageViewModel(IVendorProductSynchronizer vendorProductSynchronizer, IRegisterReaderService registerReaderService, IViewModelBaseFacade viewModelFacade) : base(viewModelFacade)
        {
            // With no vendor selected, the translated dashboard label is used instead of a vendor
            // name.
            Title = _userContext.Vendor == null ? _translationService.Translate(TranslationConstants.csDashboard) : _userContext.Vendor.Name;
            OpenItemCommand = new AsyncCommand<DashboardItem?>(OnOpenItemAsync);
            ChangeVendorCommand = new AsyncCommand(ChangeVendorCommandAsync);

            _vendorProductSynchronizer = vendorProductSynchronizer;
            _registerReaderService = registerReaderService;
            // The register reader service is initialized once per view model instance, in the
            // constructor rather than on navigation.
            _registerReaderService.Initialize();
        }

        public ICommand OpenItemCommand { get; }
        public ICommand ChangeVendorCommand { get; }
        public bool IsCanChangeVendor { get; }

        public bool IsArchiveTagsMenuAvailable
        {
            get => _isArchiveTagsMenuAvailable;
            private set => SetProperty(ref _isArchiveTagsMenuAvailable, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Re-read on every arrival at the page, so a change made in settings takes effect when
            // the user comes back here.
            IsArchiveTagsMenuAvailable = _applicationPreferences.ShowArchiveTagsMenu;
            // The sync is started without being awaited, so showing the page does not wait for it
            // to finish.
            _vendorProductSynchronizer.SyncAsync().SafeFireAndForget();
        }

        private async Task OnOpenItemAsync(DashboardItem? item)
        {
            // A null item, or a tap while an earlier navigation is still running, is ignored;
            // IsBusy serves as the re-entrancy guard.
            if (!item.HasValue || IsBusy)
                return;

            try
            {
                IsBusy = true;

                // Both transfer-order items open the same list page and differ only in the
                // OrderPlacementType value passed under the OrderPlacementType key. An unlisted
                // enum value throws, and the catch below logs it.
                Task navigationTask = item switch
                {
                    DashboardItem.Inventory => _navigationService.ToInventory(),
                    DashboardItem.Connection => _navigationService.ToConnectionDetail(),
                    DashboardItem.RawTags => _navigationService.ToRawTags(),
                    DashboardItem.TestProducts => _navigationService.ToProducts(),
                    DashboardItem.ArchiveTags => _navigationService.ToArchiveTagsAsync(),
                    DashboardItem.SearchSeek => _navigationService.ToSearchSeek(),
                    DashboardItem.WriteTags => _navigationService.ToWriteTagsSelectionAsync(),
                    DashboardItem.TransferOrdersShipping => _navigationService.ToTransferOrdersListPageAsync(
                        new NavigationParameters
                        {
                            {ParamKey.OrderPlacementType.ToString(), OrderPlacementType.Shipping}
                        }),
                    DashboardItem.TransferOrdersReceiving => _navigationService.ToTransferOrdersListPageAsync(
                        new NavigationParameters
                        {
                            {ParamKey.OrderPlacementType.ToString(), OrderPlacementType.Receiving}
                        }),
                    DashboardItem.Settings => _navigationService.ToSettings(),
                    DashboardItem.AddToInventory => _navigationService.ToAddToInventoryAsync(),
                    _ => throw new ArgumentOutOfRangeException()
                };

                // On iOS, IsBusy stays set for at least 200 ms even if navigation finishes sooner.
                // On other platforms only the navigation itself is awaited.
                var navigationTimeShift = _essentialsService.DevicePlatform == RuntimeDevicePlatform.iOS
                    ? Task.Delay(TimeSpan.FromMilliseconds(200))
                    : Task.CompletedTask;
                await Task.WhenAll(navigationTask, navigationTimeShift);
            }
            catch (Exception exception)
            {
                // Failures are logged with the item and method name and not rethrown, so the
                // command does not fault; finally still clears IsBusy.
                _logger.LogError(exception, LoggingMessages.Error.csUnableToNavigateToPage, item, nameof(OnOpenItemAsync));
            }
            finally
            {
                IsBusy = false;
            }
        }

        private Task ChangeVendorCommandAsync()
        {
            // With exactly one vendor there is nothing to switch to, so no navigation happens.
            // With zero or several vendors, the vendor selection page opens.
            if (_userContext.Vendors.Count() == 1)
                return Task.CompletedTask;

            return _navigationService.ToSelectVendor();
        }
    }
}
