/*
 * Converts location and sublocation API responses to app models, orders locations by type group
 * and then by name, and builds a lowercase type-and-id key for a location.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.API.Models.Sublocations;
using JaltaLio.API.Models.Users;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Locations
{
    public static class LocationExtensions
    {
        /// <summary>
        /// Returns business locations first, then warehouses, then containers, each group sorted by
        /// Name, with the Type match ignoring case. Locations whose type matches none of the three
        /// are dropped, so the result can be shorter than the input. Example: [Container B,
        /// Business Z, Warehouse A, Business A] gives Business A, Business Z, Warehouse A,
        /// Container B.
        /// </summary>
        public static IList<LocationModel> SortLocations(this IReadOnlyList<LocationModel> locations)
        {
            var locationsCopy = locations.ToList();
            var businessLocations = locationsCopy
                .Where(i => i.Type.ToLowerInvariant() == LocationTypes.Business.ToString().ToLowerInvariant())
                .OrderBy(i => i.Name);
            var warehouseLocations = locationsCopy
                .Where(i => i.Type.ToLowerInvariant() == LocationTypes.Warehouse.ToString().ToLowerInvariant())
                .OrderBy(i => i.Name);
            var containerLocations = locationsCopy
                .Where(i => i.Type.ToLowerInvariant() == LocationTypes.Container.ToString().ToLowerInvariant())
                .OrderBy(i => i.Name);
            var sortedLocations = businessLocations.ToList();

            sortedLocations.AddRange(warehouseLocations);
            sortedLocations.AddRange(containerLocations);

            return sortedLocations;
        }
        
        public static LocationModel ToModel(this LocationResponseModel model)
        {
            return new LocationModel
            {
                Id = model.Id,
                Name = model.Name,
                Type = model.Type
            };
        }

        public static SublocationModel ToModel(this SublocationResponseModel model)
        {
            return new SublocationModel
            {
                Id = model.Id,
                Name = model.Name
            };
        }

        public static string ToLocationKey(this LocationModel model)
        {
            // Example: Type "Warehouse" with an Id that renders as 42 gives "warehouse:42";
            // ToLower uses the current culture.
            return $"{model.Type}:{model.Id}".ToLower();
        }
    }
}
