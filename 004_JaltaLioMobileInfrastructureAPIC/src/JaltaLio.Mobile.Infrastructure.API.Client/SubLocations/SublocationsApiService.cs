/*
 * Fetches a vendor's sub-locations for one location through the shared request builder and HTTP
 * service.
 */
using RestSharp;
using JaltaLio.API.Models.Sublocations;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.SubLocations
{
    internal class SubLocationsApiService : ISubLocationsApiService
    {
        private readonly IRequestBuilderService _requestBuilder;
        private readonly IHttpService _httpService;

        public SubLocationsApiService(
            IRequestBuilderService requestBuilderService,
            IHttpService httpService)
        {
            _requestBuilder = requestBuilderService;
            _httpService = httpService;
        }

        public async Task<IList<SublocationResponseModel>> GetSublocations(string locationType, int locationId, int vendorId)
        {
            var request = _requestBuilder.BuildGetRequest("tags/getsublocations");

            // On a GET these parameters go into the query string, e.g.
            // tags/getsublocations?vendorId=3&locationType=Store&locationId=12.
            request.AddParameter("vendorId", vendorId);
            request.AddParameter("locationType", locationType);
            request.AddParameter("locationId", locationId);

            // No baseUrl or serializer settings are passed, so the default base URL and Newtonsoft
            // defaults apply. Failures surface as HttpServiceException.
            var response = await _httpService.ExecuteRequestWithErrorHandling<IList<SublocationResponseModel>>(request);

            return response.Model;
        }
    }
}
