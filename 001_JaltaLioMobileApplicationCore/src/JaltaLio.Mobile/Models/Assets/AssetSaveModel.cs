/*
 * Request with the session ids from BaseModel, plus a vendor, a mobile asset id and a serial
 * number.
 */
using JaltaLio.Mobile.Application.Core.Models.Bases;

namespace JaltaLio.Mobile.Application.Core.Models.Assets
{
    public class AssetSaveModel : BaseModel
    {
        public int VendorId { get; set; }

        public int MobileAssetId { get; set; }

        public int SerialNumber { get; set; }
    }
}
