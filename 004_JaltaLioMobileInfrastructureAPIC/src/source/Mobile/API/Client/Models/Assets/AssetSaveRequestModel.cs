/*
 * Request body naming a vendor, a mobile asset and a numeric serial number, plus the inherited
 * session ids.
 */
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Assets
{
	public class AssetSaveRequestModel : BaseRequestModel
	{
		public int VendorId { get; set; }

		public int MobileAssetId { get; set; }

		public int SerialNumber { get; set; }
	}
}
