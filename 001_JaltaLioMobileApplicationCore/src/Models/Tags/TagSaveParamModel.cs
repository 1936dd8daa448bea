/*
 * Parameters that identify one tag to save by its vendor, product and serial number.
 */
using JaltaLio.Mobile.Application.Core.Models.Bases;

#nullable enable

namespace JaltaLio.Mobile.Application.Core.Models.Tags
{
    public class TagSaveParamModel : BaseModel
    {
        public int VendorId { get; set; }
        public int ProductId { get; set; }
        public int SerialNumber { get; set; }
    }
}
