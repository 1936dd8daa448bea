/*
 * Contract that API services send RestRequests through, with results wrapped in BaseResponseModel
 * envelopes. An optional baseUrl lets a call target a different host, and JsonSerializerSettings
 * customise deserialisation. Only the pagination call takes a cancellation token.
 */
using Newtonsoft.Json;
using RestSharp;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Services
{
    public interface IHttpService
    {
        Task<BaseResponseModel> ExecuteRequest(RestRequest request);

        Task<BaseResponseModel<T>> ExecuteRequest<T>(RestRequest request, string baseUrl = null);

        Task<BaseResponseModel<OffsetCollection<T>>> ExecutePaginationRequest<T>(RestRequest request, CancellationToken cancellationToken = default, JsonSerializerSettings jsonSerializerSettings = null, string baseUrl = null);

        Task<BaseResponseModel<T>> ExecuteRequestWithErrorHandling<T>(RestRequest request, JsonSerializerSettings jsonSerializerSettings = null, string baseUrl = null);
    }
}
