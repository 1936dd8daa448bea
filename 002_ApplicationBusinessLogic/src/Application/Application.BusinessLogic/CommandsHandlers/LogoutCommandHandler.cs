/*
 * Logs the user out by hiding all popups, clearing stored preferences and the user context, and
 * navigating to the login page without animation. The work runs on the main thread inside a
 * one-slot semaphore. A TaskCompletionSource carries completion of the async action back to the
 * caller. Any exception is logged and not rethrown.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Models;
using JaltaLio.Mobile.Application.Core.Extensions;

namespace JaltaLio.Mobile.Application.BusinessLogic.CommandsHandlers
{
    public class LogoutCommandHandler : BaseCommandHandler
    {
        private readonly IEssentialsService _essentialsService;
        private readonly IApplicationNavigationService _navigationService;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ILogger _logger;
        private readonly IUserContext _userContext;
        /// <summary>
        /// One slot, so at most one logout body holds it at a time.
        /// </summary>
        private readonly SemaphoreSlim _logoutSemaphoreSlim = new SemaphoreSlim(1, 1);

        public LogoutCommandHandler(IEssentialsService essentialsService, IApplicationNavigationService applicationNavigationService,
            ILogger logger, IApplicationPreferences applicationPreferences, IUserContext userContext)
        {
            _essentialsService = essentialsService;
            _navigationService = applicationNavigationService;
            _applicationPreferences = applicationPreferences;
            _userContext = userContext;
            _logger = logger;
        }

        public override Task HandleAsync()
        {
            // Logout command handler can execute multiple times parallel, further calls are ignored while one runs.
            return _logoutSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
            {
                // The lambda passed as an Action is async void, so awaiting
                // ExecuteInMainThreadAsync alone would return at its first await; awaiting this
                // completion keeps the semaphore held until the whole sequence ends.
                var completion = new TaskCompletionSource<bool>();
                await _essentialsService.ExecuteInMainThreadAsync(new Action(async () =>
                {
                    try
                    {
                        await _navigationService.HideAllPopups();
                        _applicationPreferences.Exit();
                        _userContext.Exit();
                        await _navigationService.ToLogin(false);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, ex.Message);
                    }
                    finally
                    {
                        // Set in finally so the outer await ends even when a step throws;
                        // otherwise the semaphore would never be released.
                        completion.TrySetResult(true);
                    }
                }));
                await completion.Task;
            });
        }
    }
}
