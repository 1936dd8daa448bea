/*
 * Sends RestSharp requests and turns their outcome into typed results or exceptions. Each public
 * method hands a private worker to the retry service's CallWithRetry. The worker logs the request,
 * builds a fresh RestClient for the chosen base URL, executes it and passes the response to
 * ProcessResponseIfFailed, which converts failed responses into specific exceptions. Successful
 * bodies are deserialized with Newtonsoft.Json, and paged calls also read the offset and total
 * from response headers. Any exception inside a worker leaves it wrapped in HttpServiceException.
 * The exception is caller-requested cancellation in paged calls, which yields null.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using RestSharp;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.ApiTransport.Exceptions;
using JaltaLio.Mobile.Application.Core.Models.Logging;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Extensions;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Errors;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Logger = JaltaLio.Mobile.Application.Core.Constants.LoggingMessages.Error;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Services
{
    public class HttpService : IHttpService
    {
        /// <summary>
        /// Fallback text, used only when no message can be extracted from a failed response.
        /// </summary>
        private const string csServiceErrorMessage = "Service error. Please try again later or contact support@helpdesk.example";

        private readonly ILogger _logger;
        private readonly IRetryService _retryService;
        /// <summary>
        /// Default base URL copied from settings at construction. The generic methods accept a
        /// per-call override that replaces it when non-null.
        /// </summary>
        private readonly string _baseUrl;

        public HttpService(
            AppSettings settings,
            IRetryService retryService,
            ILogger logger)
        {
            _baseUrl = settings.BaseUrl;
            _logger = logger;
            _retryService = retryService;
        }

        /// <summary>
        /// Untyped variant: it always targets the default base URL, never deserializes the body and
        /// offers no override.
        /// </summary>
        public Task<BaseResponseModel> ExecuteRequest(RestRequest request)
        {
            return _retryService.CallWithRetry(() => ExecuteRequestWithErrorHandlingPrivate(request, _baseUrl));
        }

        public async Task<BaseResponseModel<T>> ExecuteRequest<T>(RestRequest request, string baseUrl = null)
        {
            // A delegate is handed over rather than a started task, so the retry service decides
            // when and how often the request runs. Every run reuses the same RestRequest object.
            return await _retryService.CallWithRetry<T>(async () => await ExecuteRequestWithErrorHandlingPrivate<T>(request, baseUrl ?? _baseUrl));
        }

        /// <summary>
        /// Paged call that returns an OffsetCollection built from the body list and the pagination
        /// headers. The cancellationToken flows into ExecuteAsync.
        /// </summary>
        public async Task<BaseResponseModel<OffsetCollection<T>>> ExecutePaginationRequest<T>(RestRequest request, CancellationToken cancellationToken = default, JsonSerializerSettings jsonSerializerSettings = null, string baseUrl = null)
        {
            return await _retryService.CallWithRetry<OffsetCollection<T>>(async () => await ExecutePaginationRequestPrivate<T>(request, baseUrl ?? _baseUrl, cancellationToken, jsonSerializerSettings));
        }

        /// <summary>
        /// Same as ExecuteRequest&lt;T&gt;, but the caller can supply JsonSerializerSettings for
        /// the body.
        /// </summary>
        public async Task<BaseResponseModel<T>> ExecuteRequestWithErrorHandling<T>(RestRequest request, JsonSerializerSettings jsonSerializerSettings = null, string baseUrl = null)
        {
            return await _retryService.CallWithRetry(async () => await ExecuteRequestWithErrorHandlingPrivate<T>(request, baseUrl ?? _baseUrl, jsonSerializerSettings));
        }

        private async Task<RestResponse> ExecuteRequestWithErrorHandlingPrivate(RestRequest request, string baseUrl)
        {
            // Declared outside the try so the catch can attach whatever response arrived to the
            // wrapping exception. It is still null if ExecuteAsync itself threw.
            RestResponse response = null;

            try
            {
                LogRequest(request);

                // A new client is created per call and disposed when the method exits. Nothing is
                // configured on it beyond its base URL.
                using var client = GetClient(baseUrl);
                response = await client.ExecuteAsync(request).ConfigureAwait(false);

                // Throws for failed responses. Successful responses, and the statuses it leaves
                // alone, return here and the response is passed on.
                ProcessResponseIfFailed(response);

                return response;
            }
            catch (Exception ex)
            {
                // Every failure leaves this method as HttpServiceException carrying the request
                // and response, including the typed exceptions thrown by ProcessResponseIfFailed.
                throw new HttpServiceException(ex, request, response);
            }
        }

        private async Task<RestResponse<TResult>> ExecuteRequestWithErrorHandlingPrivate<TResult>(RestRequest request, string baseUrl, JsonSerializerSettings jsonSerializerSettings = null)
        {
            RestResponse response = null;

            try
            {
                LogRequest(request);

                using var client = GetClient(baseUrl);
                response = await client.ExecuteAsync(request).ConfigureAwait(false);

                ProcessResponseIfFailed(response);

                var result = RestResponse<TResult>.FromResponse(response);

                // Uses Newtonsoft rather than RestSharp's serializer so the caller's settings
                // apply. Null settings means Newtonsoft defaults.
                result.Data = JsonConvert.DeserializeObject<TResult>(response.Content, jsonSerializerSettings);

                return result;
            }
            catch (Exception ex)
            {
                throw new HttpServiceException(ex, request, response);
            }
        }

        private async Task<RestResponse<OffsetCollection<TResult>>> ExecutePaginationRequestPrivate<TResult>(
            RestRequest request,
            string baseUrl,
            CancellationToken cancellationToken = default,
            JsonSerializerSettings jsonSerializerSettings = null)
        {
            RestResponse response = null;

            try
            {
                LogRequest(request);

                using var client = GetClient(baseUrl);
                response = await client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
                ProcessResponseIfFailed(response);

                // The body must be a bare JSON array, because the paging metadata travels in
                // headers, not in the body.
                var collection = JsonConvert.DeserializeObject<System.Collections.Generic.List<TResult>>(response.Content, jsonSerializerSettings);

                // Example: headers X-Pagination-Offset: 40 and X-Pagination-Total: 125 with a body
                // of 20 items give an OffsetCollection of those 20 items at offset 40 out of 125.
                // A missing header aborts the call.
                var offset = GetHeaderAsInt(response, "X-Pagination-Offset");
                var totalCount = GetHeaderAsInt(response, "X-Pagination-Total");

                var pagedResult = new OffsetCollection<TResult>(collection, offset, totalCount);

                var result = RestResponse<OffsetCollection<TResult>>.FromResponse(response);

                result.Data = pagedResult;

                return result;
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation the caller asked for returns null instead of throwing. Cancellation
                // from any other source is wrapped like other errors, for example the one
                // ProcessResponseIfFailed raises for an aborted response while the token is not
                // set.
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                throw new HttpServiceException(ex, request, response);
            }
            catch (Exception ex)
            {
                throw new HttpServiceException(ex, request, response);
            }
        }

        private void ProcessResponseIfFailed(RestResponse response)
        {
            // Successful responses pass through untouched.
            if (response.IsSuccessful)
            {
                return;
            }

            switch (response.ResponseStatus)
            {
                case ResponseStatus.Error:
                    // The message comes from the body's JSON Message field when possible,
                    // otherwise from RestSharp's error message.
                    var errorMessage = GetErrorMessageFromResponse(response);
                    
                    // A 401 is raised as UnauthorizedAccessException, separate from the generic
                    // server error, before the caller's catch wraps it.
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        throw new UnauthorizedAccessException(errorMessage);
                    }

                    // Status code 0 means no HTTP response was received. Only a socket-level cause
                    // inside the HttpRequestException is treated as lost connectivity; other
                    // transport errors fall through to the generic exception.
                    if ((int)response.StatusCode == 0)
                    {
                        if (response.ErrorException is HttpRequestException httpRequestException && httpRequestException.ContainsSocketException())
                        {
                            throw new NoInternetException(httpRequestException.Message);
                        }
                    }
                    
                    _logger.LogError(
                        Logger.csServerReturnedUnExpectedResponseForRequest, response.Content, response.Request);
                    
                    // Generic failure: uses the extracted message, or the support text when none
                    // was found.
                    throw new Exception(errorMessage ?? csServiceErrorMessage);
                case ResponseStatus.Aborted:
                    // Only cancellation-type causes become OperationCanceledException. An abort
                    // with any other cause throws nothing here, and the response goes on to the
                    // caller.
                    if (response.ErrorException is TaskCanceledException || response.ErrorException is OperationCanceledException)
                    {
                        throw new OperationCanceledException();
                    }
                    break;
                case ResponseStatus.TimedOut:
                    // A timeout caused by a socket failure is reported as lost connectivity; any
                    // other timeout becomes TimeoutException.
                    if (response.ErrorException.ContainsSocketException())
                    {
                        throw new NoInternetException(response.ErrorException.Message);
                    }
                    throw new TimeoutException();
                default:
                    // Other unsuccessful statuses are only logged. No exception is raised, so the
                    // caller goes on to use the response.
                    _logger.LogInformation($"Response status:{response.ResponseStatus}");
                    break;
            }
        }

        private string GetErrorMessageFromResponse(RestResponse response)
        {
            // Without a body there is nothing to parse, so RestSharp's own error text is used.
            if (response.Content == null)
            {
                return response.ErrorMessage;
            }
            
            // Bodies that are not JSON, such as HTML or plain text, fail to deserialize. The
            // failure is logged at debug level and RestSharp's error text is returned instead.
            // JSON without a Message falls back the same way.
            try
            {
                var errorResponseModel = JsonConvert.DeserializeObject<ErrorResponseModel>(response.Content);

                return errorResponseModel?.Message ?? response.ErrorMessage;
            }
            catch (Exception ex)
            {
                _logger.LogDebug(ex, ex.Message);
            }

            return response.ErrorMessage;
        }
        
        private int GetHeaderAsInt(RestResponse response, string headerName)
        {
            // Header names are matched case-insensitively, so x-pagination-total also matches.
            var header = response.Headers.FirstOrDefault(q => string.Equals(q.Name, headerName, StringComparison.InvariantCultureIgnoreCase));

            if (header == null)
            {
                // A missing header throws with the header name as the parameter name, and the
                // paged worker wraps that in HttpServiceException.
                throw new ArgumentOutOfRangeException(headerName);
            }

            // A non-numeric header value makes Convert.ToInt32 throw FormatException.
            return Convert.ToInt32(header.Value);
        }

        private RestClient GetClient(string baseUrl)
        {
            // Only the base URL is set here; relative request resources resolve against it.
            var options = new RestClientOptions(baseUrl);

            return new RestClient(options);
        }

        private void LogRequest(RestRequest request)
        {
            // Logs only the method and resource at debug level; parameters and body are not
            // logged.
            _logger.LogDebug("HttpRequest: {$method} {$api}", request.Method, request.Resource);
        }
    }
}
