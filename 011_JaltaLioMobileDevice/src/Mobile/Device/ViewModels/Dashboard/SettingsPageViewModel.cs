/*
 * Backs the settings screen. Most toggles are pass-through properties that read and write
 * application preferences directly, while the telemetry toggle also switches the logging level.
 * The product count and last sync date for the current vendor are refreshed on initialization and
 * after a manual reload, which reuses an embedded product-loading view model's retry command. The
 * page can email the log file or the local database files and can delete the current log file.
 * Back navigation returns to the route the page came from, or to the dashboard.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Device.ViewModels.Products;
using JaltaLio.Mobile.ViewModels.Base;
using Xamarin.CommunityToolkit.ObjectModel;
using AsyncCommand = Xamarin.CommunityToolkit.ObjectModel.AsyncCommand;
using DelegateCommand = System.Windows.Input.DelegateCommand;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard
{
    public class SettingsPageViewModel : ViewModelBase
    {
        private readonly ITelemetryService _telemetryService;
        private readonly IVendorProductService _vendorProductService;
        private readonly ILocalDbFilesManager _localDbFilesManager;
        /// <summary>
        /// Created here rather than injected. Its SyncRetryCommand serves as the reload action, and
        /// its SyncErrorOccurred flag feeds IsProductLoading.
        /// </summary>
        private readonly ProductLoadingViewModel _productLoadingViewModel;

        private bool _isTelemetryEnabled;
        private int _productsCount;

        public SettingsPageViewModel(IViewModelBaseFacade viewModelFacade, ITelemetryService telemetryService,
            ITranslationService translationService, IVendorProductService vendorProductService,
            ILocalDbFilesManager localDbManager, AppSettings appSettings) : base(viewModelFacade)
        {
            Title = translationService.Translate(TranslationConstants.csAppSettingsTitle);
            // Built as the translated "show" text, a space, and then the translated archive-tags
            // title in double quotes.
            ShowArchiveTagsTitle = translationService.Translate(TranslationConstants.csShow) + " \"" + translationService.Translate(TranslationConstants.csArchiveTagsTitle) + "\"";

            _telemetryService = telemetryService;
            _vendorProductService = vendorProductService;
            _localDbFilesManager = localDbManager;

            _productLoadingViewModel = new ProductLoadingViewModel();
            ProductsReloadCommand = new DelegateCommand(OnProductsReloadCommand);
            SendLogsByEmailCommand = new AsyncCommand(OnSendLogsByEmailCommandAsync);
            CleanLogsCommand = new DelegateCommand(OnCleanLogsCommand);
            // Set to true in the constructor, so log sending is offered on every instance.
            IsSendingLogAvailable = true;
            SendLocalDbFilesCommand = new AsyncCommand(OnSendLocalDbFilesCommand);
        }

        public DelegateCommand ProductsReloadCommand { get; }
        public AsyncCommand SendLogsByEmailCommand { get; }
        public ICommand CleanLogsCommand { get; }
        public AsyncCommand SendLocalDbFilesCommand { get; }

        public ProductLoadingViewModel ProductLoadingViewModel => _productLoadingViewModel;

        public bool IsTelemetryEnabled
        {
            get => _isTelemetryEnabled;
            set
            {
                // The preference write and logging switch happen only when the value changes. When
                // Initialize loads a stored true, the field moves from its default false and
                // advanced logging is enabled; a stored false changes nothing.
                if (SetProperty(ref _isTelemetryEnabled, value))
                {
                    _isTelemetryEnabled = value;
                    _applicationPreferences.EnableTelemetry = value;

                    // True selects advanced logging and false selects regular logging.
                    if (_applicationPreferences.EnableTelemetry)
                        _telemetryService.EnableAdvancedLogging();
                    else
                        _telemetryService.EnableRegularLogging();
                }
            }
        }

        /// <summary>
        /// This and the following preference toggles store the value directly and raise no
        /// property-changed notification of their own.
        /// </summary>
        public bool ShowUnknownPrefixesTags
        {
            get => _applicationPreferences.ShowUnknownPrefixTags;
            set => _applicationPreferences.ShowUnknownPrefixTags = value;
        }

        public bool ShowArchiveTagsMenu
        {
            get => _applicationPreferences.ShowArchiveTagsMenu;
            set => _applicationPreferences.ShowArchiveTagsMenu = value;
        }

        public bool AllowCreatingTransferOrders
        {
            get => _applicationPreferences.AllowCreatingTransferOrders;
            set => _applicationPreferences.AllowCreatingTransferOrders = value;
        }

        public bool ShowReceivingStatusesInShip
        {
            get => _applicationPreferences.ShowReceivingStatusesInShip;
            set => _applicationPreferences.ShowReceivingStatusesInShip = value;
        }

        public bool UseCustomScannSettings
        {
            get => _applicationPreferences.UseCustomScanSettings;
            set => _applicationPreferences.UseCustomScanSettings = value;
        }

        public bool IgnoreFilterValueBits
        {
            get => _applicationPreferences.IgnoreFilterValueBits;
            set => _applicationPreferences.IgnoreFilterValueBits = value;
        }

        public bool IsShowProductItemTemplateOptions
        {
            set => _applicationPreferences.IsShowProductItemTemplateOptions = value;
            get => _applicationPreferences.IsShowProductItemTemplateOptions;
        }

        public bool IsProductCardTitleOfOneLine
        {
            get => _applicationPreferences.IsProductCardTitleOfOneLine;
            set => _applicationPreferences.IsProductCardTitleOfOneLine = value;
        }

        public bool IsSendingLogAvailable { get; }

        /// <summary>
        /// Computed on each read from the stored sync date for the current vendor, converted to
        /// local time; a vendor must be selected.
        /// </summary>
        public DateTime LastProductSyncDate => _applicationPreferences.GetProductsLastSyncDateByVendor(_userContext.Vendor.Id).ToLocalTime();

        public int ProductsCount
        {
            get => _productsCount;
            set => SetProperty(ref _productsCount, value);
        }

        /// <summary>
        /// True while a reload is in progress or after the loader reports a sync error;
        /// IsBusyChanged raises the notification for it.
        /// </summary>
        public bool IsProductLoading
        {
            get => IsBusy || _productLoadingViewModel.SyncErrorOccurred;
        }

        public string ShowArchiveTagsTitle { get; }

        /// <summary>
        /// This is async void because it overrides a void lifecycle hook. Telemetry is applied
        /// first, then the product count and date are loaded.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            IsTelemetryEnabled = _applicationPreferences.EnableTelemetry;
            await RefreshProductCountAndSyncDate();
        }

        protected override void IsBusyChanged()
        {
            base.IsBusyChanged();
            RaisePropertyChanged(nameof(IsProductLoading));
        }

        /// <summary>
        /// This is async void because DelegateCommand takes a synchronous action; finally clears
        /// IsBusy even if the reload throws.
        /// </summary>
        private async void OnProductsReloadCommand()
        {
            IsBusy = true;

            try
            {
                // The cast requires SyncRetryCommand to be an AsyncCommand. The retry runs
                // alongside a 1500 ms delay, so the busy state lasts at least that long: a sync
                // that finishes in 300 ms still holds until 1500 ms.
                var retryCommandExecution = ((AsyncCommand)_productLoadingViewModel.SyncRetryCommand).ExecuteAsync();
                var minWaitTime = Task.Delay(TimeSpan.FromMilliseconds(1500));
                await Task.WhenAll(retryCommandExecution, minWaitTime);
                // Runs after the sync so that the count and date reflect what it loaded.
                await RefreshProductCountAndSyncDate();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task RefreshProductCountAndSyncDate()
        {
            ProductsCount = await _vendorProductService.GetProductsCountAsync();
            // LastProductSyncDate has no backing field, so its change is announced explicitly
            // after the count update.
            RaisePropertyChanged(nameof(LastProductSyncDate));
        }

        protected override void OnInitializedByNavigatingTo(INavigationParameters parameters)
        {
            base.OnInitializedByNavigatingTo(parameters);

            // Goes through the setter, so this has no effect when the value matches what is
            // already set.
            IsTelemetryEnabled = _applicationPreferences.EnableTelemetry;
        }

        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            // With no source route the page goes to the dashboard; otherwise it returns to that
            // route with the current navigation parameters. Returning false signals that
            // navigation was already handled here.
            if (string.IsNullOrEmpty(_sourceRoute))
                await _navigationService.ToDashboardAsync();
            else
                await _navigationService.NavigateAsync(_sourceRoute, NavigationParameters);

            return false;
        }

        private Task OnSendLogsByEmailCommandAsync()
        {
            // A FeatureNotSupportedException raised while the send call is made is turned into an
            // error popup instead of propagating.
            try
            {
                // The only attachment is the file path of the log service resolved from the
                // container.
                return _essentialsService.SendEmailAsync("mobile-logs@support.example", "Application Logs",
                    $"It is auto-generated email with attached log file from the app.{Environment.NewLine}" +
                    $"It will help us to improve application and resolve issues.", 
                    new[] { ContainerLocator.Current.Resolve<JaltaLio.Mobile.Application.Contracts.Services.Logging.ILogService>().FilePath});
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                return _navigationService.ShowErrorPopUpAsync("Email client was not found or not configured on the device");
            }
        }

        private Task OnSendLocalDbFilesCommand()
        {
            // Every path returned by the local DB files manager is attached.
            return _essentialsService.SendEmailAsync("mobile-logs@support.example", "Application local DB files",
                    $"It is auto-generated email with attached local DB files from the JaltaLio app.{Environment.NewLine}" +
                    $"It will help us to improve application and resolve issues.",
                    _localDbFilesManager.GetLocalDbFilesPaths());
        }

        private void OnCleanLogsCommand()
        {
            // Only the current log file is removed, and only if it exists; otherwise nothing
            // happens.
            var currentLogFilePath = ContainerLocator.Current.Resolve<JaltaLio.Mobile.Application.Contracts.Services.Logging.ILogService>().FilePath;
            if(File.Exists(currentLogFilePath))
                File.Delete(currentLogFilePath);
        }
    }
}
