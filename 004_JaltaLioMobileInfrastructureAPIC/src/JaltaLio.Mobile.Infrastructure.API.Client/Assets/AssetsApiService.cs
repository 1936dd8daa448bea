/*
 * Wraps the server's mobile-asset endpoints: tag generation for assets, saving the result, and
 * paginated asset search. Each method gets a RestRequest from the injected request builder, adds a
 * JSON body or query parameters, and passes it to the HTTP service. The typed methods then unwrap
 * Model from the returned envelope, and the two collaborators are the only shared state.
 */
using RestSharp;
using JaltaLio.API.Models.Assets;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Assets;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Products;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Assets
{
    /// <summary>
    /// Search reuses the product search parameter model, so asset and product search take the same
    /// filter shape.
    /// </summary>
    public interface IAssetsApiService
    {
        Task<OffsetCollection<AssetsResponseModel>> SearchAssetsAsync(
            ProductSearchParamRequestModel searchParam,
            CancellationToken cancellationToken = default);
        Task<List<TagGenResponseModel>> AssetssGenerate(AssetGenRequestModel requestModel);
        Task AssetsSave(AssetSaveRequestModel requestModel);
    }

    public class AssetsApiService : IAssetsApiService
    {
        private readonly IRequestBuilderService _requestBuilder;
        private readonly IHttpService _httpService;

        public AssetsApiService(IRequestBuilderService requestBuilderService, IHttpService httpService)
        {
            (this._requestBuilder, this._httpService) = (requestBuilderService, httpService);
        }

        /// <summary>
        /// Posts the model as JSON and returns the deserialized list from Model without checking
        /// success, so what a failed call yields depends on IHttpService.
        /// </summary>
        public async Task<List<TagGenResponseModel>> AssetssGenerate(AssetGenRequestModel param)
        {
            var request = _requestBuilder.BuildPostRequest("mobileAssets/generatetags")
                .AddJsonBody(param);

            var response = await _httpService.ExecuteRequest<List<TagGenResponseModel>>(request);

            return response.Model;
        }

        /// <summary>
        /// Not async: it returns the HTTP service's task directly, so the caller's await covers the
        /// request, and the base response it produces is not exposed through the plain Task
        /// signature.
        /// </summary>
        public Task AssetsSave(AssetSaveRequestModel param)
        {
            var request = _requestBuilder.BuildPostRequest("mobileAssets/savetag")
                .AddJsonBody(param);

            return _httpService.ExecuteRequest(request);
        }

        public async Task<OffsetCollection<AssetsResponseModel>> SearchAssetsAsync(
            ProductSearchParamRequestModel param,
            CancellationToken cancellationToken = default)
        {
            // These five parameters are always added, whatever their values; the optional ones
            // below are added only when set.
            var request = _requestBuilder.BuildGetRequest("mobileassets/search")
                .AddParameter("keyword", param.Keyword)
                .AddParameter("vendorId", param.VendorId)
                .AddParameter("offset", param.Offset)
                .AddParameter("take", param.Take)
                .AddParameter("order", param.Order);

            if (param.DateFrom.HasValue)
            {
                // The invariant sortable pattern gives a culture-independent "yyyy-MM-ddTHH:mm:ss"
                // string with no offset or fractional seconds, so the device culture cannot change
                // the query format.
                request.AddParameter("dateFrom", param.DateFrom.Value
                    .ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
            }

            if (param.ShowDeleted.HasValue)
            {
                // ShowDeleted is sent under the name isDeleted and is left out entirely when null,
                // rather than being sent as false.
                request.AddParameter("isDeleted", param.ShowDeleted.Value);
            }

            // Only this call receives the cancellation token; the pagination variant wraps an
            // OffsetCollection inside the envelope.
            var response = await _httpService.ExecutePaginationRequest<AssetsResponseModel>(request,
                cancellationToken);

            return response.Model;
        }
    }
}
