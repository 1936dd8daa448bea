/*
 * Searches a vendor's products page by page by turning a ProductSearchParamRequestModel into query
 * parameters on a GET to products/search. The vendor always comes from IUserContext rather than
 * from the model. Optional filters are added only when set, and IHttpService returns the paged
 * result.
 */
using RestSharp;
using JaltaLio.API.Models.Products;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Products;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Products
{
    internal class ProductsApiService : IProductsApiService
    {
        private readonly IHttpService _httpService;
        private readonly IRequestBuilderService _requestBuilderService;
        private readonly IUserContext _userContext;

        public ProductsApiService(IHttpService httpService, IRequestBuilderService requestBuilderService, IUserContext userContext)
        {
            _httpService = httpService;
            _requestBuilderService = requestBuilderService;
            _userContext = userContext;
        }

        public async Task<OffsetCollection<ProductResponseModel>> SearchProductsAsync(ProductSearchParamRequestModel model, CancellationToken cancellationToken = default)
        {
            // Offset and take are always sent, even when they are 0.
            var request = _requestBuilderService.BuildGetRequest("products/search")
                .AddParameter("vendorId", _userContext.Vendor.Id, ParameterType.QueryString)
                .AddParameter("offset", model.Offset, ParameterType.QueryString)
                .AddParameter("take", model.Take, ParameterType.QueryString);

            // Blank or whitespace-only keywords are left out rather than sent empty.
            if (!string.IsNullOrWhiteSpace(model.Keyword))
            {
                request.AddParameter("keyword", model.Keyword, ParameterType.QueryString);
            }

            if (model.Status.HasValue)
            {
                request.AddParameter("status", model.Status.Value, ParameterType.QueryString);
            }

            if (model.ShowDeleted.HasValue)
            {
                // ShowDeleted is sent under the name isDeleted.
                request.AddParameter("isDeleted", model.ShowDeleted.Value, ParameterType.QueryString);
            }

            if (model.Order.HasValue)
            {
                request.AddParameter("order", model.Order, ParameterType.QueryString);
            }

            if (model.DateFrom.HasValue)
            {
                // Formatted with the invariant sortable pattern (year-month-day, a T, then hours,
                // minutes and seconds), with no offset and no conversion to UTC.
                request.AddParameter("dateFrom", model.DateFrom.Value.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern), ParameterType.QueryString);
            }

            // The cancellation token is passed on, so the caller can abandon a search.
            var response = await _httpService.ExecutePaginationRequest<ProductResponseModel>(request, cancellationToken);

            return response.Model;
        }
    }
}
