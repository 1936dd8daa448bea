/*
 * Identifies a location by a kind and an optional numeric id, and renders it as lowercase
 * "type:id" text.
 */
using System;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Common
{
    public class LocationIdentifier
    {
        public LocationTypes Type { get; set; }

        public uint? Id { get; set; }

        public string TypeString => Type.ToString();

        public LocationIdentifier(LocationTypes type, uint? id)
        {
            this.Type = type;
            this.Id = id;
        }
        
        /// <summary>
        /// Takes the Constant.Enums kind and maps it: Warehouse becomes Dc, while Store and
        /// Supplier keep their names.
        /// </summary>
        public LocationIdentifier(Constant.Enums.LocationTypes type, uint? id)
        {
            this.Type = this.GetLocationType(type);
            this.Id = id;
        }

        private LocationTypes GetLocationType(Constant.Enums.LocationTypes type)
        {
            switch (type)
            {
                case Constant.Enums.LocationTypes.Warehouse:
                    return LocationTypes.Dc;
                case Constant.Enums.LocationTypes.Store:
                    return LocationTypes.Store;
                case Constant.Enums.LocationTypes.Supplier:
                    return LocationTypes.Supplier;
                default:
                    // Any other Constant.Enums value fails construction here with
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public override string ToString()
        {
            // Dc with id 42 gives "dc:42"; a null id leaves "dc:".
            return $"{this.Type}:{this.Id}".ToLower();
        }
    }
}
