/*
 * Page view model that carries the OnlyPrint preference and some diagnostic commands. OnlyPrint is
 * read from application preferences when the page is navigated to and written back when it is
 * left. InfoCommand shows the current SyncValue in an alert. LocalDbCommand can set StopSync and
 * then shows the local product count.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.ViewModels.Base;
using JaltaLio.Mobile.Application.Core;

namespace JaltaLio.Mobile.Device.ViewModels.Products
{
    public class ProductsPageViewModel : ViewModelBase
    {
        private IVendorProductService _vendorProductService;
        private VendorModel _vendorObj;
        private bool _onlyPrint;
        #region Properties

        public DelegateCommand InfoCommand { get; }
        public DelegateCommand ClearCommand { get; }
        public DelegateCommand LocalDbCommand { get; }

        public bool OnlyPrint
        {
            get => _onlyPrint;
            set => SetProperty(ref _onlyPrint, value);
        }

        #endregion

        public ProductsPageViewModel(IViewModelBaseFacade viewModelFacade, IVendorProductService vendorProductService) : base(viewModelFacade)
        {
            _vendorProductService = vendorProductService;
                // The page title is the translated "Scan" text.
                Title = _translationService.Translate(TranslationConstants.csScan);

            LocalDbCommand = new DelegateCommand(LocalDbTest);
            ClearCommand = new DelegateCommand(ExecuteClearDb);
            // The lambda is async void, so an exception from the alert is not observed by the
            // command.
            InfoCommand = new DelegateCommand(async () =>
            {
                await _alertService.ConfirmAsync(viewModelFacade.ApplicationPreferences.SyncValue.ToString(), "Test");
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            _vendorObj = _userContext.Vendor;
            // Reloaded on every navigation to the page, so changes made elsewhere to the
            // preference show up here.
            OnlyPrint = _applicationPreferences.OnlyPrintProduct;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Changes to OnlyPrint are written to preferences only when the page is left.
            _applicationPreferences.OnlyPrintProduct = OnlyPrint;
        }

        private async void LocalDbTest()
        {
            try
            {
                IsBusy = true;
                // Confirming sets StopSync; declining leaves it unchanged. In both cases the
                // method goes on to show the product count.
                if (await _alertService.ConfirmAsync(_translationService.Translate(TranslationConstants.csSyncIsRun)))
                {
                    _applicationPreferences.StopSync = true;
                }

                var count = 0;
                // Any exception from the count query is caught and ignored, leaving count at 0.
                // The message then reads "Local-0", the same as for an empty store.
                try
                {
                    count = await _vendorProductService.GetProductsCountAsync();
                }
                
                catch (Exception)
                {
                }

                var message = $"Local-{count}";
                await _alertService.ConfirmAsync(message, "Test");
            }
            finally
            {
                // IsBusy is cleared even if one of the alerts throws.
                IsBusy = false;
            }
        }

        private async void ExecuteClearDb()
        {
            try
            {
                IsBusy = true;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
