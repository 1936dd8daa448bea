/*
 * Contract for listing the locations that belong to a vendor id.
 */
using JaltaLio.API.Models.Users;
using JaltaLio.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Locations
{
    public interface ILocationsApiService
    {
        Task<IList<LocationResponseModel>> GetLocationsByVendorAsync(int vendorId);
    }
}
