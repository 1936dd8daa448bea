/*
 * Converts location descriptions between forms: a type name plus id, three optional ids, and
 * LocationIdentifier or OldLocationIdentifier objects. An unknown name or a missing id gives null
 * or an empty result, not an exception.
 */
using System;

namespace JaltaLio.Common
{
    public class LocationMapper
    {
        public static LocationIdentifier BuildLocation(string typeString, uint id)
        {
            var type = GetLocationType(typeString);

            // An unrecognised type string gives null, not an identifier with a default kind.
            if (type != null)
            {
                return new LocationIdentifier(type.Value, id);
            }

            return null;
        }


        /// <summary>
        /// The int is cast to uint without a range test, so in an unchecked build -1 becomes
        /// 4294967295.
        /// </summary>
        public static LocationIdentifier BuildLocation(string typeString, int id)
        {
            return BuildLocation(typeString, (uint)id);
        }

        /// <summary>
        /// Checks dc, then store, then supplier, and returns the first id above zero; dcId 0 with
        /// storeId 5 gives store:5, and if no id is positive the result is null.
        /// </summary>
        public static LocationIdentifier GetLocationIdentifier(int? dcId = null, int? storeId = null, int? supplierId = null)
        {
            if (dcId != null && dcId > 0)
                return new LocationIdentifier(LocationTypes.Dc, (uint?)dcId.Value);
            if (storeId != null && storeId > 0)
                return new LocationIdentifier(LocationTypes.Store, (uint?)storeId.Value);
            if (supplierId != null && supplierId > 0)
                return new LocationIdentifier(LocationTypes.Supplier, (uint?)supplierId.Value);

            return null;
        }

        public static LocationTypes? GetLocationType(string locationTypeString)
        {
            if (!String.IsNullOrEmpty(locationTypeString))
            {
                // The name is lowercased and trimmed before matching, so " DC " and "Distribution
                // Center" both map to Dc.
                switch (locationTypeString.ToLower().Trim())
                {
                    case "dc":
                    case "distribution center":
                    case "distributioncenter":
                        return LocationTypes.Dc;
                    case "supplier":
                        return LocationTypes.Supplier;
                    case "store":
                        return LocationTypes.Store;
                }
            }

            return null;
        }

        public static OldLocationIdentifier GetOldLocationIdentifier(LocationIdentifier locationIdentifier)
        {
            var rv = new OldLocationIdentifier();

            // A null identifier, or a type that matches no case, leaves every id null, so the
            // returned object's Empty is true.
            switch (locationIdentifier?.Type)
            {
                case LocationTypes.Dc:
                    rv.DcId = (int?)locationIdentifier.Id;
                    break;
                case LocationTypes.Supplier:
                    rv.SupplierId = (int?)locationIdentifier.Id;
                    break;
                case LocationTypes.Store:
                    rv.StoreId = (int?)locationIdentifier.Id;
                    break;
            }

            return rv;
        }
    }
}
