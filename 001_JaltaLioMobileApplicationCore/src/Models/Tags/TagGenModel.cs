/*
 * Request parameters for generating tags: which product, for which vendor, and how many.
 */
using JaltaLio.Mobile.Application.Core.Models.Bases;

#nullable enable

namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    public class TagGenModel : BaseModel
    {
        public int ProductId { get; set; }

        public int Quantity { get; set; }

        public int VendorId { get; set; }
    }
}
