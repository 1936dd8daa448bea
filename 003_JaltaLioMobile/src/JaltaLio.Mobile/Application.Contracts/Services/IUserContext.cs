/*
 * Declares the user's working context: the selected vendor, the list of vendors and the location.
 * All three are read-only properties that change only through the methods below.
 */
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Application.Core.Models.Users;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IUserContext
    {
        VendorModel Vendor { get; }

        IEnumerable<VendorModel> Vendors { get; }

        LocationModel Location { get; }

        /// <summary>
        /// Only the vendor setter is async; the vendor list and the location are set synchronously.
        /// </summary>
        Task SetVendorAsync(VendorModel vendor);

        void SetVendors(IEnumerable<VendorModel> vendors);

        void SetLocation(LocationModel location);

        Task ReloadCompanyPrefixes();

        void Exit();

        bool IsVendorOrLocationEmpty();
    }
}
