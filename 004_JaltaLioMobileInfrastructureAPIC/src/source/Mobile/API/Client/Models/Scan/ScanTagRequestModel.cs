/*
 * Inventory request extended with Take and Skip paging values and a scan sub-mode.
 */
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Inventory;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Scan
{
	public class ScanTagRequestModel : InventoryRequestModel
	{
		public int Take { get; set; }

		public int Skip { get; set; }

		public ScanSubTypes ScanSubMode { get; set; }
	}
}
