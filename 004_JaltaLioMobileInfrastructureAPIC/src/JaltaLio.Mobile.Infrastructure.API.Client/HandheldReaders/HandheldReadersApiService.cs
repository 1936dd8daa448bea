/*
 * Posts handheld reader details to the portal host instead of the client's default API host. It
 * builds an absolute URL from AppSettings.PortalAddress, the API version constant and the route.
 * It also passes PortalAddress to ExecuteRequest as the base URL and returns the response model
 * without checking success.
 */
using RestSharp;
using JaltaLio.API.Models.Inventory;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Settings;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.HandheldReader;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using System.Threading.Tasks;
using ApiConstants = JaltaLio.Mobile.Application.Core.Constants.API;

namespace JaltaLio.Mobile.Infrastructure.API.Client.HandheldReaders
{

    public class HandheldReadersApiService : IHandheldReadersApiService
    {
        private readonly IRequestBuilderService _requestBuilder;
        private readonly IHttpService _httpService;
        private readonly AppSettings _settings;

        public HandheldReadersApiService(
            IRequestBuilderService requestBuilderService,
            IHttpService httpService,
            AppSettings settings
        )
        {
            (this._requestBuilder, this._httpService, this._settings) = (requestBuilderService, httpService, settings);
        }

        public async Task<HandheldReaderInfoResponse> PostReaderInfoAsync(HandheldReaderRequestModel readerRequestModel)
        {        
            // A "/" is inserted on each side of the version segment, so PortalAddress is expected
            // without a trailing slash.
            var url = _settings.PortalAddress + "/" + ApiConstants.csAPIV1 + "/customers/handheld-readers";
            var request = _requestBuilder.BuildPostRequest(url).AddJsonBody(readerRequestModel);
            var reponse = await _httpService.ExecuteRequest<HandheldReaderInfoResponse>(request, _settings.PortalAddress);
            return reponse.Model;
        }
    }
}
