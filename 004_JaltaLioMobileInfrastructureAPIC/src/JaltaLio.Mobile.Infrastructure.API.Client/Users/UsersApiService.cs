/*
 * Obtains and refreshes OAuth access tokens from the identity server named in settings. Each call
 * first fetches the OpenID Connect discovery document to find the token endpoint. It then sends a
 * password grant or a refresh-token grant with the client id, secret and scope from the API
 * constants. These calls use IdentityModel's HttpClient extensions rather than the RestSharp
 * pipeline, so neither the retry service nor the header hook applies. An error response, or one
 * without an access token, is logged and turned into an exception; otherwise it is mapped to
 * TokenResponseModel.
 */
using IdentityModel.Client;
using JaltaLio.API.Models.Users;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Extensions;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ApiConstants = JaltaLio.Mobile.Application.Core.Constants.API;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Users
{
    public class UsersApiService : IUsersApiService
    {
        private readonly AppSettings _settings;
        private readonly ILogService _logger;

        public UsersApiService(AppSettings settings, ILogService logger)
        {
            _settings = settings;
            _logger = logger;
        }

        public async Task<TokenResponseModel> GetAccessTokenAsync(LoginRequestModel data)
        {
            var response = await GetAccessTokenAsync(_settings.IdentityAddress, data.UserName, data.Password);

            if (response == null || response.IsError || string.IsNullOrEmpty(response.AccessToken))
            {
                _logger.LogError(
                    LoggingMessages.Error.csErrorDuringCallToServer,
                    response.ErrorDescription);

                // A transport-level exception captured in the token response is rethrown as is. A
                // protocol error, such as wrong credentials, becomes UnauthorizedAccessException
                // with the server's description.
                throw response.Exception ?? new UnauthorizedAccessException(response.ErrorDescription);
            }

            return response.ToResponse();
        }

        public async Task<TokenResponseModel> RefreshTokenAsync(string refreshToken)
        {
            // The request is returned alongside the response so its token endpoint address can be
            // logged on failure.
            var (refreshTokenRequest, response) = await RefreshAccessTokenAsync(_settings.IdentityAddress, refreshToken);

            if (response == null || response.IsError || string.IsNullOrEmpty(response.AccessToken))
            {
                var exception = response.Exception ?? new UnauthorizedAccessException(response?.ErrorDescription);

                _logger.LogError(
                    exception,
                    LoggingMessages.Error.csErrorOccurredDuringIdentityRefreshingToken,
                    response,
                    refreshTokenRequest.Address);

                throw exception;
            }

            return response.ToResponse();
        }

        private static async Task<TokenResponse> GetAccessTokenAsync(string identityAddress, string login, string password)
        {
            // A short-lived HttpClient is created per call and disposed when the method exits.
            using var client = new HttpClient();
            var discovery = await client.GetDiscoveryDocumentAsync(identityAddress);

            // A discovery failure stops the flow before any credentials are sent.
            if (discovery.IsError)
            {
                throw new UnauthorizedAccessException(discovery.Error);
            }

            return await client.RequestPasswordTokenAsync(new PasswordTokenRequest
            {
                Address = discovery.TokenEndpoint,
                UserName = login,
                Password = password,
                ClientId = ApiConstants.csClientId,
                ClientSecret = ApiConstants.csClientSecret,
                Scope = ApiConstants.csScope,
            });
        }

        private static async Task<(RefreshTokenRequest, TokenResponse)> RefreshAccessTokenAsync(string identityAddress, string refreshToken)
        {
            using var client = new HttpClient();
            var discovery = await client.GetDiscoveryDocumentAsync(identityAddress);

            if (discovery.IsError)
            {
                throw new UnauthorizedAccessException(discovery.Error);
            }

            var refreshTokenRequest = new RefreshTokenRequest
            {
                Address = discovery.TokenEndpoint,
                ClientId = ApiConstants.csClientId,
                ClientSecret = ApiConstants.csClientSecret,
                Scope = ApiConstants.csScope,
                RefreshToken = refreshToken
            };

            // The token request is awaited inside the tuple, so the request object comes back
            // together with its response.
            return (refreshTokenRequest, await client.RequestRefreshTokenAsync(refreshTokenRequest));
        }
    }
}
