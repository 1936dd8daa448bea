/*
 * Popup view model that asks whether to resume an earlier scan session or start a new one. The
 * resume command closes through CloseCommand with true, and the start-new command closes with
 * false. The constructor passes the completion source to the base class.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Device.ViewModels.Base;
using Xamarin.CommunityToolkit.ObjectModel;

namespace JaltaLio.Mobile.Device.ViewModels.PopUps
{
    public class ResumeScanSessionPopupViewModel : PopUpViewModelBase<bool>
    {
        private DateTime _sessionDate;

        public ResumeScanSessionPopupViewModel(DateTime date, TaskCompletionSource<bool> tcs)
            : base(false, tcs)
        {
            // Shown in local time. A DateTime whose Kind is Unspecified is treated as UTC by
            // ToLocalTime, and one that is already Local is left unchanged.
            SessionDate = date.ToLocalTime();
            StartNewCommand = new DelegateCommand(OnStartNewCommand);
            ResumeCommand = new DelegateCommand(OnResumeCommand);
        }

        public ICommand StartNewCommand { get; }

        public ICommand ResumeCommand { get; }

        public DateTime SessionDate
        {
            get => _sessionDate;
            set => SetProperty(ref _sessionDate, value);
        }

        private void OnResumeCommand()
        {
            CloseCommand.Execute(true);
        }

        private void OnStartNewCommand()
        {
            CloseCommand.Execute(false);
        }
    }
}
