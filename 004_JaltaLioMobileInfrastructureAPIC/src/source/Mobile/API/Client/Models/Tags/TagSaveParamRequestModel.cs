/*
 * Request body naming a vendor, a product and a numeric serial number, plus session ids.
 */
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags
{
	public class TagSaveParamRequestModel : BaseRequestModel
	{
		public int VendorId { get; set; }

		public int ProductId { get; set; }

		public int SerialNumber { get; set; }
	}
}
