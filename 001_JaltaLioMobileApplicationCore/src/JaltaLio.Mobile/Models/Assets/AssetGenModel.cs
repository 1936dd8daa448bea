/*
 * Request with the session ids from BaseModel, plus a vendor, a mobile asset id and a quantity.
 */
using JaltaLio.Mobile.Application.Core.Models.Bases;

namespace JaltaLio.Mobile.Application.Core.Models.Assets
{
    public class AssetGenModel : BaseModel
    {
        public int MobileAssetId { get; set; }

        public int Quantity { get; set; }

        public int VendorId { get; set; }
    }
}
