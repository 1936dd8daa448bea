/*
 * Contract for listing the sublocations of a location, identified by type string, id and vendor
 * id.
 */
using JaltaLio.API.Models.Sublocations;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.SubLocations
{
    public interface ISubLocationsApiService
    {
        Task<IList<SublocationResponseModel>> GetSublocations(string locationType, int locationId, int vendorId);
    }
}
