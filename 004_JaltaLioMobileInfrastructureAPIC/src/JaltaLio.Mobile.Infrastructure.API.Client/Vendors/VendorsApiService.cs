/*
 * Loads the vendors visible to the current user, and a vendor's company prefixes, from the portal
 * API instead of the default API base URL.
 */
using RestSharp;
using JaltaLio.API.Models.Users;
using JaltaLio.API.Models.Vendors;
using JaltaLio.Common.Pagination;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Collections.Generic;
using System.Threading.Tasks;
using ApiConstants = JaltaLio.Mobile.Application.Core.Constants.API;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Vendors
{
    internal class VendorsApiService : IVendorsApiService
    {
        private readonly IRequestBuilderService _requestBuilder;
        private readonly IHttpService _httpService;
        private readonly AppSettings _settings;

        public VendorsApiService(
            IRequestBuilderService requestBuilderService,
            IHttpService httpService,
            AppSettings settings)
        {
            _requestBuilder = requestBuilderService;
            _httpService = httpService;
            _settings = settings;
        }

        public async Task<IList<VendorResponseModel>> GetVendorsByCurrentUserAsync()
        {
            // The statuses parameter is added twice, so Active and Trial are both sent as repeated
            // statuses values. take=1000 asks for up to 1000 vendors in one call, with no paging.
            var request = _requestBuilder.BuildGetRequest($"{ApiConstants.csAPIV1}/vendors")
                .AddParameter("statuses", VendorStatuses.Active)
                .AddParameter("statuses", VendorStatuses.Trial)
                .AddParameter("take", 1000);

            // baseUrl overrides HttpService's default, pointing the request at the portal address.
            var response = await _httpService.ExecuteRequestWithErrorHandling<List<VendorResponseModel>>(request, baseUrl: _settings.PortalAddress);

            return response.Model;
        }

        public async Task<OffsetCollection<CompanyPrefixesByVendorResponseModel>> GetCompanyPrefixesByVendorIdAsync(
            int vendorId, int take = 100, int offset = 0)
        {
            // The resource already includes the portal address. The defaults take=100 and offset=0
            // request the first page of up to 100 items.
            var request = _requestBuilder.BuildGetRequest($"{_settings.PortalAddress}/{ApiConstants.csAPIV1}/customer/{vendorId}/company-prefixes")
                .AddParameter("vendorId", vendorId)
                .AddParameter("take", take)
                .AddParameter("offset", offset);

            // Offset and total come from the pagination headers, and the result is the
            // OffsetCollection inside Model.
            var response = await _httpService.ExecutePaginationRequest<CompanyPrefixesByVendorResponseModel>(request, baseUrl: _settings.PortalAddress);

            return response.Model;
        }
    }
}
