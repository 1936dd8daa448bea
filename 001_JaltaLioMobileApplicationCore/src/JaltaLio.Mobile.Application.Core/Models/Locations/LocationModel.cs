/*
 * A location with an id, a name and a type, shown as the name followed by the type.
 */
using System;

namespace JaltaLio.Mobile.Application.Core.Models.Locations
{
    public class LocationModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public override string ToString()
        {
            return $"{Name} {Type}";
        }
    }
}
