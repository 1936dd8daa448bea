/*
 * Posts tag generation and tag save requests to the API as JSON bodies through the shared request
 * builder and HTTP service.
 */
using JaltaLio.API.Models.Tags;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Services;
using RestSharp;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Tags
{
    public class TagsApiService : ITagsApiService
    {
        private readonly IHttpService _httpService;
        private readonly IRequestBuilderService _requestBuilderService;

        public TagsApiService(
            IRequestBuilderService requestBuilderService,
            IHttpService httpService)
        {
            _requestBuilderService = requestBuilderService;
            _httpService = httpService;
        }

        public async Task<List<TagGenResponseModel>> TagsGenerate(TagGenRequestModel param)
        {
            var request = _requestBuilderService.BuildPostRequest("tags/generate")
                .AddJsonBody(param);

            // Only generation reads a result, taking the deserialized list from the response
            // Model. The default base URL and serializer settings apply.
            var response = await _httpService.ExecuteRequest<List<TagGenResponseModel>>(request);

            return response.Model;
        }

        /// <summary>
        /// TagSave and TagsSave differ only in endpoint and body model. Both return the HTTP task
        /// without inspecting the body, so the caller learns only whether the call threw.
        /// </summary>
        public Task TagSave(SaveProductTagsModel param)
        {
            var request = _requestBuilderService.BuildPostRequest("tags/save")
                .AddJsonBody(param);

            return _httpService.ExecuteRequest(request);
        }

        public Task TagsSave(SaveProductTagsRequestModel param)
        {
            var request = _requestBuilderService.BuildPostRequest("tags/savetags")
                .AddJsonBody(param);
            return _httpService.ExecuteRequest(request);
        }
    }
}
