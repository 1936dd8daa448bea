/*
 * Declares one asynchronous call that takes a SearchParamModel and returns a bare Task with no
 * result value.
 */
using JaltaLio.Mobile.Application.Core.Models.RoadShow;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.RoadShow {
    public interface IRoadShowService {
        Task RoadshowSearchLocations(SearchParamModel model);
    }
}
