/*
 * Fetches a vendor's locations from the API and maps each one to a LocationModel through the
 * ToModel extension.
 */
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Locations;
using JaltaLio.Mobile.Application.Contracts.Services.Locations;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Exceptions;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Infrastructure.API.Client.Locations;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Locations
{
    public class LocationsService : ILocationsService
    {
        private readonly ILocationsApiService _locationsApiService;

        public LocationsService(
            ILocationsApiService locationsApiService)
        {
            _locationsApiService = locationsApiService;
        }

        public async Task<List<LocationModel>> GetLocationsByVendorAsync(int vendorId)
        {
            var locationModelFromApi = await _locationsApiService.GetLocationsByVendorAsync(vendorId);

            // A null API result skips the mapping and leaves locationModels null. The next line
            // turns that into an empty list, so this method never returns null.
            var locationModels = locationModelFromApi?.Select(x => x.ToModel())?.ToList();

            return locationModels ?? new List<LocationModel>();
        }
    }
}
