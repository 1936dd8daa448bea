/*
 * Request body asking for a quantity of tags for one product of one vendor, with session ids.
 */
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Base;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags
{
    public class TagGenRequestModel : BaseRequestModel
    {
        public int ProductId { get; set; }

        public int Quantity { get; set; }

        public int VendorId { get; set; }
    }
}
