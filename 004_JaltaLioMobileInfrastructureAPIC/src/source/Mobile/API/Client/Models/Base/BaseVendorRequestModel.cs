/*
 * Adds a vendor id and a search keyword to the inherited session ids.
 */
namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Base
{
	public class BaseVendorRequestModel : BaseRequestModel
	{
		public int VendorId { get; set; }

		public string Keyword { get; set; }
	}
}
