/*
 * Lists saved scan sessions and lets the user rename, delete or resume one. Sessions are loaded
 * from the scan session service each time the page is shown and reloaded after every rename or
 * delete, so the list follows the stored data. Resuming goes back to the previous page with the
 * session id under ParamKey.SessionId.
 */
using Prism.Navigation;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Session;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.ViewModels.Base;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.ViewModels.Dashboard.Scan
{
    public class SavedScanPageViewModel : ViewModelBase
    {
        private readonly IScanSessionsManagingService _scanSessionService;
        private IList<SessionModel> _sessions;

        public SavedScanPageViewModel(IViewModelBaseFacade viewModelFacade, IScanSessionsManagingService scanSessionService) : base(viewModelFacade)
        {
            Title = _translationService.Translate(TranslationConstants.csPostponedSessions);
            RenameSessionCommand = new DelegateCommand<SessionModel>(OnRenameSessionCommand);
            DeleteSessionCommand = new AsyncCommand<SessionModel>(OnDeleteSessionCommand);
            UploadSessionCommand = new AsyncCommand<SessionModel>(OnUploadSessionCommand);
            ContinueSessionCommand = new AsyncCommand<SessionModel>(OnContinueSessionCommand);
            _scanSessionService = scanSessionService;
        }

        public DelegateCommand<SessionModel> RenameSessionCommand { get; }
        public AsyncCommand<SessionModel> DeleteSessionCommand { get; }
        public AsyncCommand<SessionModel> UploadSessionCommand { get; }
        public AsyncCommand<SessionModel> ContinueSessionCommand { get; }

        public IList<SessionModel> Sessions
        {
            get => _sessions;
            set => SetProperty(ref _sessions, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Reloads on every arrival, including a return from another page, so edits made
            // elsewhere appear.
            await LoadSessions();
        }

        private async Task LoadSessions()
        {
            IsBusy = true;

            try
            {
                var sessions = await _scanSessionService.GetSavedSessionsAsync();
                // Keeps only sessions whose EndTime differs from its default value; sessions
                // without an end time are not listed.
                Sessions = sessions.Where(s => s.EndTime != default).ToList();
            }
            finally
            {
                // Cleared in finally so a failed load still ends the busy state.
                IsBusy = false;
            }
        }

        private async void OnRenameSessionCommand(SessionModel session)
        {
            // The current comment is offered for editing; a null answer or an unchanged text saves
            // nothing and skips the reload.
            string comment = await _scanSessionService.AskSessionCommentAsync(session.Comment);

            if (comment != null && !string.Equals(comment, session.Comment))
            {
                session.Comment = comment;
                await _scanSessionService.UpdateSessionAsync(session);
                await LoadSessions();
            }
        }

        private async Task OnContinueSessionCommand(SessionModel session)
        {
            // Resuming pops this page and hands the session id to the page underneath under
            // ParamKey.SessionId.
            await _navigationService.GoBackAsync(new NavigationParameters
            {
                {
                    ParamKey.SessionId.ToString(),
                    session.Id
                }
            });
        }

        private async Task OnDeleteSessionCommand(SessionModel session)
        {
            // The delete and the reload run only when the popup invokes the command passed as
            // yesCommand; any other answer leaves the session in place.
            await _navigationService.ShowWarningPopUpAsync(_translationService.Translate(TranslationConstants.csAskDeleteScanSession), popUpType: WarningPopUpType.Question, yesCommand: new DelegateCommand(async () =>
            {
                await _scanSessionService.DeleteAsync(session.Id);
                await LoadSessions();
            }));
        }

        private async Task OnUploadSessionCommand(SessionModel session)
        {
            await _alertService.ShowAsync("Functionality not implemented yet", null);
        }
    }
}
