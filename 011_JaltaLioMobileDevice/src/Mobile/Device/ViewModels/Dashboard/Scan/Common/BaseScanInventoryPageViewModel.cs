/*
 * Base view model for inventory scan pages that links the RFID reader, the active scan session and
 * the tag-type counters to the screen. Navigating to the page keeps the device awake and
 * subscribes to counter changes. Leaving the page undoes those steps and stops the scan service.
 * InternalInitializeAsync sets up the location, loads inventory counts and starts the counters.
 * StartListeningScans sends scanned products into FillScannedProducts and raw tags into the active
 * session. Hardware trigger press and release start and stop the scan service, while the auto-scan
 * command drives a software single press instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Exceptions;
using JaltaLio.Mobile.Presentation.ViewModels.Tags;
using JaltaLio.Mobile.Presentation.Core.Collections;
using JaltaLio.Mobile.Device.ViewModels.Locations;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Presentation.Core.Models.Navigation;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common
{
    /// <summary>
    ///     Abstract base VM for inventory scan pages
    /// </summary>
    internal abstract class BaseScanInventoryPageViewModel: BaseScanFilteringSortingPageViewModel
    {
        protected readonly IScanProductsService _scanProductsService;
        protected readonly IActiveScanSessionService _activeScanSessionService;
        protected readonly IScanSessionsManagingService _scanSessionsManagingService;
        protected readonly ISleepManager _sleepManager;
        private readonly ITagReaderManager _tagReaderManager;
        private readonly IVendorProductSynchronizer _vendorProductSynchronizer;
        private readonly IReaderTriggerSoftwareSinglePressManager _readerTriggerSoftwareSinglePressManager;
        private bool _isAutoScanning;
        private TagTypesCountersViewModel _counters;
        private ScanningMode _currentMode;
        private InventoryCommandMode _scanCommandMode;
        /// <summary>
        /// Location id recorded on navigation, used to tell a real location change from the first
        /// selection; reset to null when the page is left.
        /// </summary>
        private int? _currentLocationId;
        /// <summary>
        /// Set only after LoadInventoryAsync completes, so later initializations skip the reload
        /// unless the navigation parameters ask for one; a failed load leaves it false and the next
        /// initialization retries.
        /// </summary>
        private bool _inventoryLoaded;
        /// <summary>
        /// One-slot semaphore that makes overlapping OnProductScanned handlers run
        /// FillScannedProducts one at a time, even though each handler is async void and is started
        /// as soon as its event fires.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        // For binding inheritors
        public AsyncCommand ManageAutoScanningCommand { get; }
        public AsyncCommand FinishScanSessionCommand { get; }
        public AsyncCommand AskClearScannedTagsCommand { get; }
        public AsyncCommand ClearScannedTagsCommand { get; }

        public ScanningMode CurrentMode
        {
            get => _currentMode;
            set => SetProperty(ref _currentMode, value);
        }

        public TagTypesCountersViewModel CountersViewModel
        {
            get => _counters;
            set => SetProperty(ref _counters, value);
        }

        public bool IsAutoScanning
        {
            get => _isAutoScanning;
            set => SetProperty(ref _isAutoScanning, value);
        }

        public InventoryCommandMode ScanCommandMode
        {
            get => _scanCommandMode;
            set
            {
                // SetProperty returns true only when the value actually changed, so logging and
                // restarting the scan service happen once per real change, and the restart is
                // skipped when no reader is active.
                if (SetProperty(ref _scanCommandMode, value))
                {
                    _logger.LogInformation(LoggingMessages.Information.csInventoryModeWasSet, _scanCommandMode);
                    if (IsReaderAvailable)
                        _scanProductsService.StartScanService(ScanCommandMode).SafeFireAndForget(false);
                }
            }
        }

        /// <summary>
        /// Computed on every read and raises no notification of its own, which is why
        /// CommandsHandler raises PropertyChanged for it on trigger events.
        /// </summary>
        public bool IsReaderAvailable => _tagReaderManager.ActiveReader != null;
        public abstract ScanPageInventoryMode ScanPageType { get; }

        public BaseScanInventoryPageViewModel(IViewModelBaseFacade viewModelFacade,
            IScanSessionsManagingService scanSessionsManagingService,
            IActiveScanSessionService activeScanSessionService,
            IScanProductsService scanProductsService,
            ITagReaderManager tagReaderManager,
            INotificationsService notificationsService,
            IVendorProductSynchronizer vendorProductSynchronizer,
            IReaderTriggerSoftwareSinglePressManager readerTriggerSoftwareSinglePressManager,
            ISleepManager sleepManager)
            : base(activeScanSessionService, viewModelFacade)
        {
            ShowLocationInPageTitle = false;

            _activeScanSessionService = activeScanSessionService;
            _scanSessionsManagingService = scanSessionsManagingService;
            _scanProductsService = scanProductsService;
            _tagReaderManager = tagReaderManager;
            _vendorProductSynchronizer = vendorProductSynchronizer;
            _readerTriggerSoftwareSinglePressManager = readerTriggerSoftwareSinglePressManager;
            _sleepManager = sleepManager;

            // Auto-scan is enabled only while a reader is active. Ask-clear and finish are enabled
            // only when at least one tag is counted. The clear command itself has no guard,
            // because it is reached through the warning popup.
            ManageAutoScanningCommand = new AsyncCommand(OnManageAutoScanningCommand, () => IsReaderAvailable, true);
            AskClearScannedTagsCommand = new AsyncCommand(OnAskClearScannedTagsCommand, IsAnyTags);
            FinishScanSessionCommand = new AsyncCommand(OnFinishScanSessionCommand, IsAnyTags);
            ClearScannedTagsCommand = new AsyncCommand(OnClearScannedTagsCommand);

            // The counters are built on the same active session service, so they reflect the
            // session that the scan service adds tags to.
            CountersViewModel = new TagTypesCountersViewModel(_activeScanSessionService);
            ProductsOnScreen = new ObservableRangeCollection<ProductByTagViewModel>();
        }

        /// <summary>
        /// Steps run in order: location setup, then a counter reset when there is no current
        /// session, then an inventory load, then an optional background product sync, and last the
        /// counters start listening. For example, on the first visit _inventoryLoaded is false, so
        /// the load runs; a return with NeedReloadInventory false skips it.
        /// </summary>
        protected async Task InternalInitializeAsync(INavigationParameters parameters)
        {
            await SetupLocationAsync(true);
            if (_activeScanSessionService.CurrentSession == null)
                await ClearAllCounters();

            bool needReloadInventory = false;
            bool unknownProductsUploaded = false;
            // Null parameters or a missing key yield false, leaving both flags false.
            if (parameters?.TryGetValue(ParamKey.Param.ToString(), out PostScanUploadNavigationParams uploadParams) ?? false)
            {
                needReloadInventory = uploadParams.NeedReloadInventory;
                unknownProductsUploaded = uploadParams.UnknownProductsUploaded;
            }

            if (!_inventoryLoaded || needReloadInventory)
                await LoadInventoryAsync();

            if (unknownProductsUploaded)
                WaitAndReloadProductsAndCompanyPrefixes().SafeFireAndForget();

            CountersViewModel.StartListeningScan();
        }

        protected Task StartListeningScans()
        {
            // Removing the handler before adding it leaves exactly one subscription, however many
            // times this is called, so a product is not processed twice.
            _scanProductsService.ProductScanned -= OnProductScanned;
            _scanProductsService.ProductScanned += OnProductScanned;
            // Raw tags go straight into the active session, while decoded products arrive through
            // ProductScanned.
            _scanProductsService.ProcessScannedRawTagAction = _activeScanSessionService.AddScannedTag;
            _commandsBus.SendCommand(enCommand.StartListenRfidTransponders);
            return Task.CompletedTask;
        }

        #region -- Overrides --

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            _currentLocationId = _userContext.Location?.Id;
            // Registers this view model for no-sleep mode while the page is shown; OnNavigatedFrom
            // resets it.
            _sleepManager.SetNoSleepMode(this);
            CountersViewModel.PropertyChanged += OnCountersViewModelPropertyChanged;
        }

        /// <summary>
        /// Teardown mirrors OnNavigatedTo and StartListeningScans. Because the method is async
        /// void, the steps after the awaited StopScanService run only once the stop completes: the
        /// stop-listening command, the unsubscription, clearing the raw-tag action and resetting
        /// the location id.
        /// </summary>
        public override async void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            _sleepManager.ResetToCanSleepMode();
            CountersViewModel.StopListeningScan();
            CountersViewModel.PropertyChanged -= OnCountersViewModelPropertyChanged;
            await _scanProductsService.StopScanService();
            _commandsBus.SendCommand(enCommand.StopListenRfidTransponders);
            _scanProductsService.ProductScanned -= OnProductScanned;
            _scanProductsService.ProcessScannedRawTagAction = null;
            _currentLocationId = null;
        }

        /// <summary>
        /// Auto-scanning is stopped before the base back navigation, so the software press does not
        /// keep running after the page is left.
        /// </summary>
        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            await StopAutoscanning();
            return await base.OnBackCommandAsync(needPopNavigation);
        }

        /// <summary>
        /// A reload happens only when a location was already recorded and the new one differs. For
        /// example, a change from id 3 to 5 reloads after a 500 ms delay; 3 to 3, or a first
        /// selection with no recorded id, only records the id.
        /// </summary>
        protected override async void OnAcceptedSelectedLocationChanged(LocationViewModel newLocation)
        {
            base.OnAcceptedSelectedLocationChanged(newLocation);
            if (_currentLocationId.HasValue && _currentLocationId.Value != newLocation.Model.Id)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(500));
                await LoadInventoryAsync();
            }

            _currentLocationId = newLocation.Model.Id;
        }

        protected virtual async Task OnFinishScanSessionCommand()
            => await StopAutoscanning();

        /// <summary>
        /// Stops auto-scanning by running the toggle command again, and only when it is on; when
        /// auto-scanning is off, this does nothing.
        /// </summary>
        private async Task StopAutoscanning()
        {
            if (IsAutoScanning)
            {
                await ManageAutoScanningCommand.ExecuteAsync();
            }
        }

        protected override void CommandsHandler(enCommand command, object param)
        {
            base.CommandsHandler(command, param);

            // A trigger press starts the scan service in the current command mode unless the page
            // is busy; a release always stops it.
            if (command == enCommand.TriggerPress && !IsBusy)
                _scanProductsService.StartScanService(ScanCommandMode).SafeFireAndForget(false);
            else if (command == enCommand.TriggerRelease)
                _scanProductsService.StopScanService().SafeFireAndForget(false);

            // After either trigger event, the IsReaderAvailable binding and the auto-scan
            // command's enabled state are refreshed.
            if (command == enCommand.TriggerPress || command == enCommand.TriggerRelease)
            {
                RaisePropertyChanged(nameof(IsReaderAvailable));
                ManageAutoScanningCommand?.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region -- ViewModel commands --

        /// <summary>
        /// Shows a translated confirmation warning and passes ClearScannedTagsCommand, so the
        /// clearing runs through the popup rather than directly.
        /// </summary>
        private Task OnAskClearScannedTagsCommand()
            => _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csAskDeleteScannedTags),
                "", "", "", "", "", "", ClearScannedTagsCommand);

        /// <summary>
        /// Clears the session's stored tags by session id, then the in-memory session data, then
        /// the on-screen counters and lists, in that order.
        /// </summary>
        private async Task OnClearScannedTagsCommand()
        {
            await _scanSessionsManagingService.ClearSessionTags(_activeScanSessionService.CurrentSession.Id);
            _activeScanSessionService.CleanSessionData();
            await ClearAllCounters();
        }

        /// <summary>
        /// Resets the counters and refetches counts first, then empties the scanned tags and
        /// products and the per-type counters held by the base class.
        /// </summary>
        private async Task ClearAllCounters()
        {
            await ClearCounters();
            ClearScannedTagsAndProducts();
            ClearTagTypeCounters();
        }

        /// <summary>
        /// Toggles auto-scanning and always sets the mode to Scanning. When turning it on, the
        /// inventory timer starts, the software single press is awaited, and the timer stops when
        /// the press returns, so the timer spans the whole press. When turning it off, the timer
        /// and the press are both stopped.
        /// </summary>
        private async Task OnManageAutoScanningCommand()
        {
            IsAutoScanning = !IsAutoScanning;
            CurrentMode = ScanningMode.Scanning;

            if (IsAutoScanning)
            {
                _commandsBus.SendCommand(enCommand.StartInventoryTimer);
                await _readerTriggerSoftwareSinglePressManager.StartProgramSinglePress();
                _commandsBus.SendCommand(enCommand.StopInventoryTimer);
            }
            else
            {
                _commandsBus.SendCommand(enCommand.StopInventoryTimer);
                await _readerTriggerSoftwareSinglePressManager.StopProgramSinglePress();
            }
        }

        #endregion

        #region -- Private helpers --

        /// <summary>
        /// Predicate behind the finish and ask-clear commands' enabled state.
        /// </summary>
        protected bool IsAnyTags() => CountersViewModel.TotalCount > 0;

        /// <summary>
        /// Zeroes the counters at once and returns the task that refetches the inventory and absent
        /// tag counts from the session.
        /// </summary>
        protected Task ClearCounters()
        {
            CountersViewModel.ClearCounters();
            return _activeScanSessionService.GetCurrentInvAndAbsentTagsCount();
        }

        /// <summary>
        /// Copies each changed counter into the base class's counter for the matching
        /// ScannedTagTypes value; property names not listed here are ignored. A TotalCount change
        /// also refreshes the commands, because tag presence decides whether they are enabled.
        /// </summary>
        private void OnCountersViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TagTypesCountersViewModel.TotalCount))
            {
                UpdateTagTypeCounterByType(ScannedTagTypes.All, CountersViewModel.TotalCount);
                RaiseCommandsCanExecuteChanged();
            }
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.New))
                UpdateTagTypeCounterByType(ScannedTagTypes.New, CountersViewModel.New);
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.Reverified))
                UpdateTagTypeCounterByType(ScannedTagTypes.Reverified, CountersViewModel.Reverified);
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.Found))
                UpdateTagTypeCounterByType(ScannedTagTypes.Found, CountersViewModel.Found);
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.Archived))
                UpdateTagTypeCounterByType(ScannedTagTypes.Archived, CountersViewModel.Archived);
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.Unknown))
                UpdateTagTypeCounterByType(ScannedTagTypes.Unknown, CountersViewModel.Unknown);
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.Inactive))
                UpdateTagTypeCounterByType(ScannedTagTypes.Inactive, CountersViewModel.Inactive);
            else if (e.PropertyName == nameof(TagTypesCountersViewModel.Draft))
                UpdateTagTypeCounterByType(ScannedTagTypes.Draft, CountersViewModel.Draft);
        }

        /// <summary>
        /// Wait and release are paired in try/finally, so the semaphore is freed even when
        /// FillScannedProducts throws.
        /// </summary>
        private async void OnProductScanned(object sender, ProductByTagModel e)
        {
            try
            {
                await _semaphore.WaitAsync();
                await FillScannedProducts(e);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        private async Task WaitAndReloadProductsAndCompanyPrefixes()
        {
            // The synchronizer is copied to a local before being used inside Task.Run.
            var vendorProductSynchronizer = _vendorProductSynchronizer;
            // Runs on the thread pool: waits ten seconds, then calls SyncAsync(false).
            await Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(10)).ConfigureAwait(false);
                await vendorProductSynchronizer.SyncAsync(false).ConfigureAwait(false);
            });
        }
        #endregion

        protected override void RaiseCommandsCanExecuteChanged()
        {
            base.RaiseCommandsCanExecuteChanged();

            // The first counted tag moves the page from Init to Scanning; later calls leave the
            // mode unchanged.
            if (CountersViewModel.TotalCount > 0 && CurrentMode == ScanningMode.Init)
                CurrentMode = ScanningMode.Scanning;

            FinishScanSessionCommand?.RaiseCanExecuteChanged();
            AskClearScannedTagsCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// IsLoading stays true for the whole load and is reset in the finally block, even if the
        /// popup or the count request fails.
        /// </summary>
        protected async Task LoadInventoryAsync()
        {
            CountersViewModel.IsLoading = true;

            try
            {
                await _navigationService.ShowDataLoadingPopup(_translationService.Translate(TranslationConstants.csInventory), true);

                await _activeScanSessionService.GetCurrentInvAndAbsentTagsCount();
                _inventoryLoaded = true;
            }
            finally
            {
                CountersViewModel.IsLoading = false;
            }
        }
    }
}
