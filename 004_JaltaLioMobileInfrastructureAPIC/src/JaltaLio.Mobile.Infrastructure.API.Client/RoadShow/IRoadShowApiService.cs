/*
 * Contract for a road-show location search for a vendor; it returns a bare Task.
 */
using System.Threading.Tasks;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.RoadShow
{
    public interface IRoadShowApiService
    {
        Task RoadshowSearchLocations(BaseVendorRequestModel param);
    }
}
