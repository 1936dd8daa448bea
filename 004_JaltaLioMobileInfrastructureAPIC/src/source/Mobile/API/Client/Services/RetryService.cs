/*
 * Wraps each HTTP call in a Polly policy that refreshes an expired access token before every
 * attempt, retries failures and maps the outcome to a BaseResponseModel. Token refresh goes
 * through ICommandsBus: RequestRefreshTokenAsync sends RefreshTokenRequested and waits on a
 * TaskCompletionSource. CommandsExecutedEvent completes it when RefreshTokenSucceeded or
 * RefreshTokenFailed arrives. A semaphore lets only one refresh run at a time, so concurrent
 * callers queue behind it. The two CallWithRetry overloads follow the same steps and differ only
 * in the response type.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Polly;
using RestSharp;
using JaltaLio.Common.Helpers;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Services
{
    public class RetryService : IRetryService
    {
        private readonly ICommandsBus _commandbus;
        private readonly ILogService _logger;
        private readonly IApplicationPreferences _applicationPreferences;

        /// <summary>
        /// Replaced for each refresh and completed by CommandsExecutedEvent; it is null until the
        /// first refresh is requested, hence the ?. in the handler.
        /// </summary>
        private TaskCompletionSource<bool> _taskCompletionSourceRefreshToken;

        private readonly SemaphoreSlim _semaphoreSlimRefreshToken = new SemaphoreSlim(1, 1);

        public RetryService(ICommandsBus commandbus, ILogService logger, IApplicationPreferences applicationPreferences)
        {
            _commandbus = commandbus;
            _applicationPreferences = applicationPreferences;
            _logger = logger;

            // This subscription is what lets refresh outcome commands reach the pending
            // TaskCompletionSource.
            _commandbus.CommandsExecutedEvent += CommandsExecutedEvent;
        }

        public async Task<BaseResponseModel<T>> CallWithRetry<T>(Func<Task<RestResponse<T>>> func)
        {

            // Every exception except UnauthorizedAccessException and OperationCanceledException is
            // retried twice, 3 seconds apart, so one policy run calls func at most three times.
            // ExecuteAndCaptureAsync captures the final exception instead of throwing it.
            PolicyResult<RestResponse<T>> policy = await Policy
                .Handle<Exception>(x => !(x is UnauthorizedAccessException || x is OperationCanceledException))
                .WaitAndRetryAsync(2, _ => TimeSpan.FromSeconds(3))
                .ExecuteAndCaptureAsync(async () =>
                {
                    // The refresh result is not checked here; func runs whether or not the refresh
                    // succeeded.
                    if (_applicationPreferences.IsAccessTokenExpired())
                    {
                        await RequestRefreshTokenAsync();
                    }

                    return await func();
                });

            if (policy.Outcome == OutcomeType.Failure)
            {
                // An authorization failure with an expired token that then refreshes successfully
                // starts the whole policy again, with fresh retries.
                if (await IsCanRetryAsync(policy.FinalException))
                {
                    return await CallWithRetry(func);
                }

                // Cancellation is not reported; any other final failure is sent as
                // ShowHttpOperationException.
                if (!(policy.FinalException is OperationCanceledException))
                {
                    _commandbus.SendCommand(enCommand.ShowHttpOperationException, policy.FinalException);
                }
            }

            // After a captured failure, Result is null, so ToResponse builds the fallback
            // response.
            return ToResponse(policy.Result);
        }

        public async Task<BaseResponseModel> CallWithRetry(Func<Task<RestResponse>> func)
        {

            PolicyResult<RestResponse> policy = await Policy
                .Handle<Exception>(x => !(x is UnauthorizedAccessException || x is OperationCanceledException))
                .WaitAndRetryAsync(2, _ => TimeSpan.FromSeconds(3))
                .ExecuteAndCaptureAsync(async () =>
                {
                    if (_applicationPreferences.IsAccessTokenExpired())
                    {
                        await RequestRefreshTokenAsync();
                    }

                    return await func();
                });

            if (policy.Outcome == OutcomeType.Failure)
            {
                if (await IsCanRetryAsync(policy.FinalException))
                {
                    return await CallWithRetry(func);
                }

                if (!(policy.FinalException is OperationCanceledException))
                {
                    _commandbus.SendCommand(enCommand.ShowHttpOperationException, policy.FinalException);
                }
            }

            return ToResponse(policy.Result);
        }

        private async Task<bool> IsCanRetryAsync(Exception policyFinalException)
        {
            // The checks short-circuit left to right, so a refresh is requested only for an
            // authorization failure, direct or inner, while the token is expired.
            return (policyFinalException is UnauthorizedAccessException || policyFinalException.InnerException is UnauthorizedAccessException)
                && _applicationPreferences.IsAccessTokenExpired()
                && await RequestRefreshTokenAsync();
        }

        private async Task<bool> RequestRefreshTokenAsync()
        {
            _logger.LogDebug("Started", nameof(RequestRefreshTokenAsync));

            // Callers queue here. Because the checks below run after the wait, a caller that
            // waited while another refreshed finds a valid token and returns true without a second
            // refresh.
            await _semaphoreSlimRefreshToken.WaitAsync();

            try
            {
                // With no access token there is no session to refresh, so false is returned and no
                // command is sent.
                if (string.IsNullOrEmpty(_applicationPreferences.AccessToken))
                {
                    return false;
                }

                if (!_applicationPreferences.IsAccessTokenExpired())
                {
                    return true;
                }

                _taskCompletionSourceRefreshToken = new TaskCompletionSource<bool>();

                _commandbus.SendCommand(enCommand.RefreshTokenRequested);

                // The wait has no timeout: it ends only when CommandsExecutedEvent receives
                // RefreshTokenSucceeded or RefreshTokenFailed, and the semaphore stays held
                // meanwhile.
                var result = await _taskCompletionSourceRefreshToken.Task;

                // A failed refresh sends Logout before false is returned.
                if (!result)
                {
                    _commandbus.SendCommand(enCommand.Logout);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message, nameof(RequestRefreshTokenAsync));
                return false;
            }
            finally
            {
                // Released in finally, so the early returns and the catch path also free the next
                // waiting caller.
                _semaphoreSlimRefreshToken.ReleaseSemaphore();
                _logger.LogDebug("Completed", nameof(RequestRefreshTokenAsync));
            }
        }


        /// <summary>
        /// Completes the pending refresh with true or false; other commands are ignored.
        /// </summary>
        private void CommandsExecutedEvent(enCommand command, object param = null)
        {
            if (command == enCommand.RefreshTokenSucceeded)
            {
                _taskCompletionSourceRefreshToken?.SetResult(true);
                return;
            }

            if (command == enCommand.RefreshTokenFailed)
            {
                _taskCompletionSourceRefreshToken?.SetResult(false);
                return;
            }
        }

        /// <summary>
        /// A null response, as after a captured exception, becomes IsSuccess false with status 500
        /// and no content or exception; otherwise the RestSharp fields are copied across.
        /// </summary>
        private BaseResponseModel ToResponse(RestResponse restResponse)
        {
            return restResponse != null
                ? new BaseResponseModel()
                {
                    Content = restResponse.Content,
                    ErrorException = restResponse.ErrorException,
                    IsSuccess = restResponse.IsSuccessStatusCode,
                    StatusCode = restResponse.StatusCode,
                }
                : new BaseResponseModel()
                {
                    IsSuccess = false,
                    StatusCode = HttpStatusCode.InternalServerError,
                };
        }

        /// <summary>
        /// Same mapping, with Model taken from Data, or from TypeHelper.Default&lt;T&gt;() when the
        /// response is null.
        /// </summary>
        private BaseResponseModel<T> ToResponse<T>(RestResponse<T> restResponse)
        {
            return restResponse != null ?
                new BaseResponseModel<T>()
                {
                    Content = restResponse.Content,
                    ErrorException = restResponse.ErrorException,
                    IsSuccess = restResponse.IsSuccessStatusCode,
                    StatusCode = restResponse.StatusCode,
                    Model = restResponse.Data,
                }
                : new BaseResponseModel<T>()
                {
                    IsSuccess = false,
                    StatusCode = HttpStatusCode.InternalServerError,
                    Model = TypeHelper.Default<T>()
                };
        }
    }
}
