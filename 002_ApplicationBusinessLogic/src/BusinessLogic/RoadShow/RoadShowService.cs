/*
 * Forwards road show location searches to the road show API client after converting the search
 * parameters into a request.
 */
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.RoadShow;
using JaltaLio.Mobile.Application.Contracts.Services.RoadShow;
using JaltaLio.Mobile.Application.Core.Models.RoadShow;
using JaltaLio.Mobile.Infrastructure.API.Client.RoadShow;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.RoadShow
{
    public class RoadShowService : IRoadShowService
    {
        private IRoadShowApiService _roadShowApiService;

        public RoadShowService(IRoadShowApiService roadShowApiService)
        {
            _roadShowApiService = roadShowApiService;
        }

        /// <summary>
        /// Returns the API task without awaiting it, so any failure surfaces at the caller's await.
        /// </summary>
        public Task RoadshowSearchLocations(SearchParamModel model)
        {
            return _roadShowApiService.RoadshowSearchLocations(model.ToRequest());
        }
    }
}
