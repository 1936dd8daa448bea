/*
 * Request for an inventory at one vendor location, given by a type string and an id; Mode is
 * nullable, so it may be left unset.
 */
using JaltaLio.Constant.Enums.Inventories;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Inventory
{
	public class InventoryRequestModel : BaseRequestModel
	{
		public int VendorId { get; set; }

		public string LocationType { get; set; }

		public int LocationId { get; set; }

		public TagInventoryMode? Mode { get; set; }
	}
}
