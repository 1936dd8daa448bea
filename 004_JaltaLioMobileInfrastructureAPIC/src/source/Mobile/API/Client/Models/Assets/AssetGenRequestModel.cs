/*
 * Request body asking for a quantity of one mobile asset for one vendor, with the inherited
 * session ids.
 */
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Assets
{
	public class AssetGenRequestModel : BaseRequestModel
	{
		public int MobileAssetId { get; set; }

		public int Quantity { get; set; }

		public int VendorId { get; set; }
	}
}
