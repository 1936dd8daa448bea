/*
 * Logs users in and keeps their tokens fresh. Credentials are exchanged for tokens stored in
 * application preferences; then the user's vendors are fetched into the user context and the login
 * name is copied to the user session. Refreshing uses the stored refresh token under a semaphore
 * and reports the outcome on the command bus. The service listens on that bus: a
 * RefreshTokenRequested command starts a refresh, and a failed refresh sends the command this
 * listener answers by detaching itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using JaltaLio.API.Models.Users;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Users;
using JaltaLio.Mobile.Application.Contracts.Services.Vendors;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.Infrastructure.API.Client.Users;
using JaltaLio.Mobile.Logger;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Users
{
    public class UsersService : IUsersService
    {
        private readonly IUsersApiService _usersApiService;
        private readonly IVendorsService _vendorsApiService;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly IUserContext _userContext;
        private readonly UserSession _userSession;
        /// <summary>
        /// Allows one holder at a time and guards refresh runs through
        /// ExecuteTaskWithSemaphoreAndIgnoreOthers.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _semaphoreSlimRefreshToken = new System.Threading.SemaphoreSlim(1, 1);
        private readonly ICommandsBus _commandsBus;
        private readonly ILogger _logger;

        public UsersService(IUsersApiService usersApiService,
            IApplicationPreferences applicationPreferencies,
            IUserContext userContext,
            UserSession userSession,
            IVendorsService vendorsService,
            ICommandsBus commandsBus,
            ILogger logger)
        {
            _usersApiService = usersApiService;
            _applicationPreferences = applicationPreferencies;
            _userSession = userSession;
            _userContext = userContext;
            _vendorsApiService = vendorsService;
            _commandsBus = commandsBus;
            _logger = logger;
            _commandsBus.CommandsExecutedEvent += CommandsExecutedEvent;
        }

        public async Task<LoginModel> LoginAsync(string userName, string userPasword)
        {
            // Starts as a failure, so every early return reports Success as false.
            var result = new LoginModel() { Success = false };

            var tokenResponse = await _usersApiService.GetAccessTokenAsync(new LoginRequestModel(userName, userPasword));
            if (tokenResponse == null)
                return result;

            _applicationPreferences.Login = userName;
            UpdatePreferenciesByTokenResponse(tokenResponse);

            // The tokens are already stored at this point, so a null vendor list fails the login
            // but leaves them in preferences.
            var vendors = await GetVendorsAndUpdateUserContextAsync();
            if (vendors == null)
                return result;

            result.Success = true;
            result.SessionId = _applicationPreferences.SessionId;
            result.Vendors = vendors.ToList();

            return result;
        }

        public async Task<bool> RefreshTokenAndGetVendorsAsync()
        {
            // Vendors are fetched again only after the refresh reports success.
            if (await RefreshTokenAsync())
            {
                await GetVendorsAndUpdateUserContextAsync();
                return true;
            }
            return false;
        }

        private Task<bool> RefreshTokenAsync()
        {
            // Without a refresh token the method returns false at once and sends no command.
            if (string.IsNullOrEmpty(_applicationPreferences.RefreshToken))
                return Task.FromResult(false);

            return _semaphoreSlimRefreshToken.ExecuteTaskWithSemaphoreAndIgnoreOthers(async () =>
            {
                try
                {
                    // The API is called only when the access token has expired. An unexpired token
                    // still counts as success and sends RefreshTokenSucceeded.
                    if (_applicationPreferences.IsAccessTokenExpired())
                    {
                        UpdatePreferenciesByTokenResponse(await _usersApiService.RefreshTokenAsync(_applicationPreferences.RefreshToken));
                    }

                    _commandsBus.SendCommand(enCommand.RefreshTokenSucceeded);

                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception ends up here, including the one thrown when a null refresh
                    // response reaches UpdatePreferenciesByTokenResponse. The unsubscribe command
                    // sent next is the one this class's listener answers by removing itself from
                    // the bus.
                    _logger.LogError(ex, LoggingMessages.Error.csErrorOccurredDuringRefreshingToken);
                    _commandsBus.SendCommand(enCommand.RefreshTokenFailed);
                    _commandsBus.SendCommand(enCommand.UnsubscribeUserContextCommands);
                    return false;
                }
            });
        }

        private void UpdatePreferenciesByTokenResponse(TokenResponseModel response)
        {
            // An existing SessionId is kept; only an empty one is filled from LaunchSessionId.
            _applicationPreferences.SessionId = string.IsNullOrEmpty(_applicationPreferences.SessionId) ? _applicationPreferences.LaunchSessionId : _applicationPreferences.SessionId;
            _applicationPreferences.AccessToken = response.AccessToken;
            _applicationPreferences.RefreshToken = response.RefreshToken;
            _applicationPreferences.AccessTokenExpiredIn = response.ExpiredIn;
            _applicationPreferences.TokenType = response.TokenType;
        }

        private async Task<IEnumerable<VendorModel>> GetVendorsAndUpdateUserContextAsync()
        {
            var vendors = await _vendorsApiService.GetVendorsByCurrentUserAsync();
            // A null vendor list is passed back as is, leaving the user context and session
            // unchanged.
            if (vendors == null)
                return vendors;

            _userContext.SetVendors(vendors);
            _userSession.Identifier = _applicationPreferences.Login;

            return vendors;
        }

        private void CommandsExecutedEvent(enCommand command, object param = null)
        {
            switch (command)
            {
                case enCommand.RefreshTokenRequested:
                    // The refresh is started without being awaited, because the event handler
                    // returns void.
                    RefreshTokenAsync().SafeFireAndForget();
                    break;
                case enCommand.UnsubscribeUserContextCommands:
                    // After this the bus no longer calls this handler, so later refresh requests
                    // are ignored.
                    _commandsBus.CommandsExecutedEvent -= CommandsExecutedEvent;
                    break;
            }
        }
    }
}
