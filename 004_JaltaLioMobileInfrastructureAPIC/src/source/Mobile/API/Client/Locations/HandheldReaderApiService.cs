/*
 * Fetches the locations linked to one vendor id from the portal's versioned API and returns them
 * as a list. IRequestBuilderService builds the request, and IHttpService runs it against the
 * portal address held in AppSettings. Only the deserialized Model of the response is passed back.
 */
using RestSharp;
using JaltaLio.API.Models.Users;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Locations
{
    public class LocationsApiService : ILocationsApiService
    {
        private readonly IRequestBuilderService _requestBuilder;
        private readonly IHttpService _httpService;
        private readonly AppSettings _settings;

        public LocationsApiService(IRequestBuilderService requestBuilderService, IHttpService httpService, AppSettings settings)
        {
            _requestBuilder = requestBuilderService;
            _httpService = httpService;
            _settings = settings;
        }

        public async Task<IList<LocationResponseModel>> GetLocationsByVendorAsync(int vendorId)
        {
            // The vendor id goes out under the query name customerIds, and take is fixed at 1000
            // with no offset, so one call asks for at most that many rows.
            var rqbuilder = _requestBuilder.BuildGetRequest(JaltaLio.Mobile.Application.Core.Constants.API.csAPIV1 + "/locations")
                .AddParameter("customerIds", vendorId, ParameterType.QueryString)
                .AddParameter("take", 1000, ParameterType.QueryString);
            var response = await _httpService.ExecuteRequestWithErrorHandling<IList<LocationResponseModel>>(rqbuilder, null, _settings.PortalAddress);
            return response.Model;
        }
    }
}
