/*
 * Sends a road show location search for one vendor and keyword as a GET with query parameters.
 */
using RestSharp;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.RoadShow
{
    public class RoadShowApiService : IRoadShowApiService
    {
        private readonly IRequestBuilderService _requestBuilder;
        private readonly IHttpService _httpService;
        public RoadShowApiService(IRequestBuilderService requestBuilderService, IHttpService httpService)
        {
            _requestBuilder = requestBuilderService;
            _httpService = httpService;
        }

        /// <summary>
        /// param must not be null, and Keyword is added whatever its value. The returned Task only
        /// signals that ExecuteRequest has finished; no search result reaches the caller.
        /// </summary>
        public Task RoadshowSearchLocations(BaseVendorRequestModel param)
        {
            var rqbuilder = _requestBuilder.BuildGetRequest("roadshow/locations/search");
            rqbuilder.AddParameter("keyword", param.Keyword, ParameterType.QueryString);
            rqbuilder.AddParameter("vendorId", param.VendorId, ParameterType.QueryString);
            return _httpService.ExecuteRequest(rqbuilder);
        }
    }
}
