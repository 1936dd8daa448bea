/*
 * Declares a lookup of a vendor's locations by vendor id, returning a mutable List.
 */
using JaltaLio.Mobile.Application.Core.Models.Locations;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services.Locations
{
    public interface ILocationsService
    {
        Task<List<LocationModel>> GetLocationsByVendorAsync(int vendorId);
    }
}
