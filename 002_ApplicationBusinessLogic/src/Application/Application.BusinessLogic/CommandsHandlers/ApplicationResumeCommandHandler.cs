/*
 * Runs when the application resumes and sends a Logout command through the commands bus if the
 * stored access token has expired and the user did not choose to be remembered on the device;
 * otherwise it does nothing.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Contracts.Models;

namespace JaltaLio.Mobile.Application.BusinessLogic.CommandsHandlers
{
    internal sealed class ApplicationResumeCommandHandler : BaseCommandHandler
    {
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ICommandsBus _commandsBus;

        public ApplicationResumeCommandHandler(
            IApplicationPreferences applicationPreferences,
            ICommandsBus commandsBus)
        {
            _applicationPreferences = applicationPreferences;
            _commandsBus = commandsBus;
        }

        public override Task HandleAsync()
        {
            // Both conditions must hold, so an expired token with remember-me selected keeps the
            // session.
            if (_applicationPreferences.IsAccessTokenExpired() &&
                !_applicationPreferences.IsRememberMeOnDeviceSelected)
            {
                _commandsBus.SendCommand(enCommand.Logout, null);
            }

            return Task.CompletedTask;
        }
    }
}
