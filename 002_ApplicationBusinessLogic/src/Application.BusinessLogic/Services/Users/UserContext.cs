/*
 * Holds the user's vendor list, selected vendor and selected location, which other services share
 * through IUserContext. Selecting a vendor copies it into the user session, loads its locations
 * and company prefixes, restores the location last chosen for that vendor from application
 * preferences, and then notifies the rest of the app through the command bus. Choosing a location
 * stores it per vendor in preferences, so SetLocation needs a vendor to be set already.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Application.Core.Models.Users;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Locations;
using JaltaLio.Mobile.Application.Contracts.Services.Vendors;
using JaltaLio.Mobile.Logger;
using System.Linq;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Users
{
    internal class UserContext : IUserContext
    {
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ILocationsService _locationsService;
        private readonly IVendorsService _vendorsService;
        private readonly ICommandsBus _commandsBus;
        private readonly UserSession _userSession;

        public UserContext(IApplicationPreferences applicationPreferences,
            ILocationsService locationsService,
            IVendorsService vendorsService,
            ICommandsBus commandsBus,
            UserSession userSession)
        {
            _applicationPreferences = applicationPreferences;
            _locationsService = locationsService;
            _vendorsService = vendorsService;
            _userSession = userSession;
            _commandsBus = commandsBus;
        }

        public VendorModel Vendor { get; private set; }

        public IEnumerable<VendorModel> Vendors { get; private set; }

        public LocationModel Location { get; private set; }

        public async Task SetVendorAsync(VendorModel vendor)
        {
            Vendor = vendor;
            _userSession.VendorId = vendor.Id;
            _userSession.VendorName = vendor.Name;

            // Both fetches start before either is awaited, so they run at the same time. WhenAll
            // waits for both, and the later awaits only read the finished results.
            var taskGetLocationsByVendor = _locationsService.GetLocationsByVendorAsync(Vendor.Id);
            var taskGetCompanyPrefixesByVendorId = _vendorsService.GetCompanyPrefixesByVendorIdAsync(Vendor.Id);

            await Task.WhenAll(taskGetLocationsByVendor, taskGetCompanyPrefixesByVendorId);
            Vendor.Locations = await taskGetLocationsByVendor;
            Vendor.CompanyPrefixes = await taskGetCompanyPrefixesByVendorId;

            var lastLocationIds = _applicationPreferences.LastSelectedLocationIds ?? new Dictionary<int, int>();
            // Preferences map a vendor id to a location id. For example, {5: 12} with vendor 5
            // looks for location 12, while a vendor with no entry looks for id 0. If the stored id
            // is no longer in the list, Location is left null.
            int selectedLocationId = lastLocationIds.ContainsKey(vendor.Id) ? lastLocationIds[vendor.Id] : 0;
           
            Location = vendor.Locations.FirstOrDefault(e => e.Id == selectedLocationId);
            // A vendor with exactly one location always gets that location, and it goes through
            // SetLocation so the choice is also saved.
            if (Vendor.Locations.Count == 1)
            {
                SetLocation(Vendor.Locations.First());
            }

            // Database preparation is awaited before the vendor-changed and reload commands are
            // sent.
            await _commandsBus.SendCommandAsync(enCommand.PrepareDatabase);
            _commandsBus.SendCommand(enCommand.VendorChanged);
            _commandsBus.SendCommand(enCommand.ReloadMainPage);
        }

        public void SetLocation(LocationModel location)
        {
            Location = location;

            // Clearing the location with null stores 0 for the vendor.
            var selectedLocationId = Location?.Id ?? 0;
            var lastLocationIds = _applicationPreferences.LastSelectedLocationIds ?? new Dictionary<int, int>();
            if (lastLocationIds.ContainsKey(Vendor.Id))
            {
                lastLocationIds[Vendor.Id] = selectedLocationId;
            }
            else
            {
                lastLocationIds.Add(Vendor.Id, selectedLocationId);
            }

            // Assigning the dictionary back is what puts it into preferences, including a new
            // dictionary created because none was stored.
            _applicationPreferences.LastSelectedLocationIds = lastLocationIds;
        }

        public async Task ReloadCompanyPrefixes()
        {
            var prefixes = await _vendorsService.GetCompanyPrefixesByVendorIdAsync(Vendor.Id);
            Vendor.CompanyPrefixes = prefixes;
        }

        public void SetVendors(IEnumerable<VendorModel> vendors)
        {
            Vendors = vendors;
        }

        public void Exit()
        {
            Vendors = null;
            Vendor = null;
            Location = null;
        }

        public bool IsVendorOrLocationEmpty()
        {
            return Vendor == null || Location == null || Vendor == null;
        }
    }
}
