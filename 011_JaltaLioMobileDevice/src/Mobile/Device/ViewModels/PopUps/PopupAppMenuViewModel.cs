/*
 * Offers three menu commands, each of which first hides the popup and then opens settings with the
 * current navigation parameters, opens the connection detail page, or sends a logout command
 * through the command bus.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Device.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.PopUps
{
    /// <summary>
    /// The app menu: settings, the reader connection page, log out.
    /// </summary>
    public class PopupAppMenuViewModel : PopUpViewModelBase
    {
        public PopupAppMenuViewModel()
        {
            SettingsCommand = new AsyncCommand(() => CloseAndRunAsync(() => _navigationService.ToSettings(NavigationParameters)));
            ReaderCommand = new AsyncCommand(() => CloseAndRunAsync(_navigationService.ToConnectionDetail));
            LogoutCommand = new AsyncCommand(() => CloseAndRunAsync(() => _commandsBus.SendCommandAsync(enCommand.Logout)));
        }

        public IAsyncCommand SettingsCommand { get; }

        public IAsyncCommand ReaderCommand { get; }

        public IAsyncCommand LogoutCommand { get; }

        private async Task CloseAndRunAsync(Func<Task> action)
        {
            // Hiding is awaited first; if it throws, the action never runs.
            await _navigationService.HidePopup();
            await action();
        }
    }
}
