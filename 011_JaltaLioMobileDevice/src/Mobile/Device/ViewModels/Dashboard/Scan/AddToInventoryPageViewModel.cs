/*
 * Runs the add-to-inventory scan page on top of the shared scan-inventory base. On arrival it
 * initializes the base and then settles on a session: it keeps already-restored tags, resumes a
 * session whose id was passed in, offers to resume an automatic session, or creates a new add
 * session. Only after that does it start listening for scans. Going back deletes a session that
 * has no scanned tags and disposes the active session service. Finishing passes the session id to
 * the upload-details page, and postponing saves the session and resets the counters and mode.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Contracts.Services.Sleep;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Reader.Interfaces;
using Xamarin.CommunityToolkit.ObjectModel;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan
{
    internal class AddToInventoryPageViewModel : Common.BaseScanInventoryPageViewModel
    {
        private readonly INotificationsService _notificationsService;

        public AddToInventoryPageViewModel(
            IViewModelBaseFacade viewModelFacade,
            IScanSessionsManagingService scanSessionsManagingService,
            IActiveScanSessionService activeScanSessionService,
            IScanProductsService scanProductsService,
            ITagReaderManager tagReaderManager,
            INotificationsService notificationsService,
            IVendorProductSynchronizer vendorProductSynchronizer,
            IReaderTriggerSoftwareSinglePressManager readerTriggerSoftwareSinglePressManager,
            ISleepManager sleepManager)
            : base(viewModelFacade, scanSessionsManagingService, activeScanSessionService, scanProductsService, tagReaderManager,
                notificationsService, vendorProductSynchronizer, readerTriggerSoftwareSinglePressManager, sleepManager)
        {
            Title = _translationService.Translate(TranslationConstants.csAddToInventoryTitle);
            // IsAnyTags is the can-execute check, so postponing is offered only when tags exist;
            // RaiseCommandsCanExecuteChanged re-evaluates it.
            AskPostponeScanSessionCommand = new AsyncCommand(OnAskPostponeScanSessionCommand, IsAnyTags);
            GoToSavedSessionsCommand = new AsyncCommand(OnGoToSavedSessionsCommand);
            AskAuditCommand = new AsyncCommand(OnAskAuditCommand);
            PostponeScanSessionCommand = new AsyncCommand(OnPostponeScanSessionCommand);

            _notificationsService = notificationsService;
        }

        public AsyncCommand AskAuditCommand { get; }
        public AsyncCommand GoToSavedSessionsCommand { get; }
        public AsyncCommand AskPostponeScanSessionCommand { get; }
        public AsyncCommand PostponeScanSessionCommand { get; }

        public override ScanPageInventoryMode ScanPageType => ScanPageInventoryMode.Add;

        /// <summary>
        /// This is async void because it overrides a void navigation hook. Exceptions from the
        /// awaited steps are not caught here; finally only clears IsBusy.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                IsBusy = true;

                // The order matters: base initialization first, then the session is chosen or
                // created, and only then does scan listening start, so incoming scans have a
                // current session.
                await InternalInitializeAsync(parameters);

                await CreateOrRestoreScanSession(parameters);
                await StartListeningScans();
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            // Base back handling runs first, and its result is returned unchanged after the
            // session cleanup below.
            var baseBackResult = await base.OnBackCommandAsync(needPopNavigation);

            // A session with no scanned tags is deleted instead of being left behind empty; a
            // session with tags is kept.
            if (_activeScanSessionService.CurrentSession != null
                && !await _activeScanSessionService.HasScannedTags())
            {
                await _scanSessionsManagingService.DeleteAsync(_activeScanSessionService.CurrentSession.Id);
            }

            // Disposed on every back navigation, whether or not a session existed.
            _activeScanSessionService.Dispose();

            return baseBackResult;
        }

        protected override async Task OnFinishScanSessionCommand()
        {
            try
            {
                IsBusy = true;

                // After the base finish, CurrentSession is read again for its id, so it must still
                // be set at that point.
                await base.OnFinishScanSessionCommand();

                await _navigationService.ToAddUploadDetailsAsync(new NavigationParameters
                {
                    { Application.Core.Enums.ParamKey.SessionId.ToString(), _activeScanSessionService.CurrentSession.Id}
                });
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected override void RaiseCommandsCanExecuteChanged()
        {
            base.RaiseCommandsCanExecuteChanged();
            // The null-conditional skips the call while the command property has not been assigned
            // yet.
            AskPostponeScanSessionCommand?.RaiseCanExecuteChanged();
        }

        private async Task CreateOrRestoreScanSession(INavigationParameters parameters)
        {
            // Tags already in the active session, for example from an earlier restore, are kept,
            // and no session is resumed or created.
            if(await _activeScanSessionService.HasScannedTags())
            {
                // we continue scan with previously restored tags
                return;
            }

            // Precedence is: a session id passed as a navigation parameter, then an existing
            // automatic session the user agrees to resume, then a new add session.
            var hasSessionIdParamToResume = await CheckForSessionIdParamToResume(parameters);
            if (!hasSessionIdParamToResume)
            {
                hasSessionIdParamToResume = await _scanSessionsManagingService.ResumeAutoSessionIfExists(AskToResumeAutoSession);
            }

            // Either resume path refills the product list from CurrentSession; only the
            // new-session path starts empty.
            if (hasSessionIdParamToResume)
                await FillProductsForRestoredSession();
            else
                await _scanSessionsManagingService.CreateAndInitNewAddSession();
        }

        /// <summary>
        /// Passed to ResumeAutoSessionIfExists as its callback: it receives the automatic session's
        /// date and returns the popup's boolean result.
        /// </summary>
        private async Task<bool> AskToResumeAutoSession(DateTime date)
        {
            return await _navigationService.ShowResumeScanSessionPopup(date);
        }

        private async Task<bool> CheckForSessionIdParamToResume(INavigationParameters parameters)
        {
            // Parameters may be null; comparing with true treats a null result as false. Only an
            // int stored under the SessionId key triggers a resume.
            if (parameters?.TryGetValue(Application.Core.Enums.ParamKey.SessionId.ToString(), out int scanSessionId) == true)
            {
                await _scanSessionsManagingService.ResumeSessionById(scanSessionId);
                return true;
            }

            return false;
        }

        private Task OnAskPostponeScanSessionCommand()
        {
            // Only the message text is supplied; the six empty strings leave the popup's other
            // texts blank, and PostponeScanSessionCommand is handed to the popup as its action.
            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csAskPostponeScanSession),
                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                PostponeScanSessionCommand);
        }

        private async Task OnPostponeScanSessionCommand()
        {
            var scannedSessionId = _activeScanSessionService.CurrentSession.Id;

            // After the session is postponed, the counters are cleared and the mode returns to
            // Init so the page is ready for a fresh scan.
            await _scanSessionsManagingService.PostponeAsync(scannedSessionId, true);
            await ClearCounters();
            CurrentMode = ScanningMode.Init;
        }

        private Task OnGoToSavedSessionsCommand()
        {
            return _navigationService.ToSavedScans();
        }

        private async Task OnAskAuditCommand()
        {
            // A success notification is shown and inventory is reloaded only when the audit popup
            // returns true.
            if (await _navigationService.ShowInventoryAuditPopup())
            {
                _notificationsService.ShowNotificationInventoryAuditSuccess();
                await LoadInventoryAsync();
            }
        }
        
        private async Task FillProductsForRestoredSession()
        {
            // Products restored for the current session id are passed to FillScannedProducts one
            // at a time, each awaited before the next.
            foreach (var productByTag in await _activeScanSessionService.RestoreProductsForSession(_activeScanSessionService.CurrentSession.Id))
            {
                await FillScannedProducts(productByTag);
            }
        }
    }
}
