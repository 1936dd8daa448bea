/*
 * Loads the sublocations for the location and vendor currently held in the user context and maps
 * each API item to a SublocationModel.
 */
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Locations;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Locations;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Infrastructure.API.Client.SubLocations;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Locations
{
    internal class SublocationsService : ISublocationsService
    {
        private readonly IUserContext _userContext;
        private readonly ISubLocationsApiService _subLocationsApiService;

        public SublocationsService(
            IUserContext userContext,
            ISubLocationsApiService subLocationsApiService)
        {
            _userContext = userContext;
            _subLocationsApiService = subLocationsApiService;
        }

        /// <summary>
        /// Reads Location and Vendor from the user context on each call, so the result follows
        /// whichever location is current when the method is called.
        /// </summary>
        public async Task<IList<SublocationModel>> GetSublocations()
        {
            var result = await _subLocationsApiService.GetSublocations(
                _userContext.Location.Type,
                _userContext.Location.Id,
                _userContext.Vendor.Id);

            // A null API result yields null, not an empty list, so callers must check for null.
            return result?.Select(x => x.ToModel()).ToList();
        }
    }
}
