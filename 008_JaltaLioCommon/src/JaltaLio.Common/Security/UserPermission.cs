/*
 * A vendor permission, optionally narrowed to a location. ToString yields the location identifier
 * text, or null when LocationType is unset.
 */
using System.Xml.Serialization;
using JaltaLio.Constant.Enums;

namespace JaltaLio.Common.Security
{
	public class UserPermission
	{
		public int VendorId { get; set; }

		public LocationTypes? LocationType { get; set; }

		public int? LocationId { get; set; }

		public override string ToString()
		{
			if (LocationType != null)
			{
				return new LocationIdentifier(LocationType.Value, (uint?)LocationId).ToString();
			}
			return null;
		}
	}
}
