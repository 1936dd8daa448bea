/*
 * Adds session and authorization headers to each outgoing HTTP request, reading the values from
 * application preferences on every call so a changed token or session is picked up at once. The
 * work is synchronous, and a completed task is returned.
 */
using System.Net.Http;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;

namespace JaltaLio.Mobile.Application.Providers
{
    internal class RestHeaderProvider : IRestHeaderProvider
    {
        private const string csLaunchSessionIdParamName = "LaunchSessionId";
        private const string csSessionIdParamName = "session_id";
        private const string csAuthorizationParamName = "Authorization";

        private readonly IApplicationPreferences _applicationPreferences;

        public RestHeaderProvider(IApplicationPreferences applicationPreferences)
        {
            _applicationPreferences = applicationPreferences;
        }

        public Task OnBeforeRequest(HttpRequestMessage requestMessage)
        {
            requestMessage.Headers.Add(csSessionIdParamName, _applicationPreferences.SessionId);
            requestMessage.Headers.Add(csLaunchSessionIdParamName, _applicationPreferences.LaunchSessionId);
            // The token type and access token are joined by a space: TokenType "Bearer" and
            // AccessToken "abc" give "Bearer abc". A null part becomes an empty string, leaving
            // just the space around it.
            requestMessage.Headers.Add(
                csAuthorizationParamName, 
                $"{_applicationPreferences.TokenType} {_applicationPreferences.AccessToken}");

            return Task.CompletedTask;
        }
    }
}
