/*
 * Maps asset models to API request models, and a tag generation response to its app model, by
 * copying fields one to one.
 */
using JaltaLio.Mobile.Application.Core.Models.Assets;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Assets;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Assets
{
    public static class AssetsModelsExtensions
    {
        /// <summary>
        /// Copies Quantity along with the session, launch session, vendor and mobile asset ids; no
        /// serial number is set.
        /// </summary>
        public static AssetGenRequestModel ToRequest(this AssetGenModel model)
        {
            return new AssetGenRequestModel()
            {
                LaunchSessionId = model.LaunchSessionId,
                MobileAssetId = model.MobileAssetId,
                Quantity = model.Quantity,
                SessionId = model.SessionId,
                VendorId = model.VendorId
            };
        }
        
        /// <summary>
        /// Unlike the generation request, this one carries SerialNumber and has no Quantity.
        /// </summary>
        public static AssetSaveRequestModel ToRequest(this AssetSaveModel model)
        {
            return new AssetSaveRequestModel()
            {
                LaunchSessionId = model.LaunchSessionId,
                MobileAssetId = model.MobileAssetId,
                SessionId = model.SessionId,
                VendorId = model.VendorId,
                SerialNumber = model.SerialNumber,
            };
        }

        /// <summary>
        /// Keeps only the EPC and serial number of the generated tag.
        /// </summary>
        public static TagGenResModel ToModel(this TagGenResponseModel model)
        {
            return new TagGenResModel()
            {
                Epc = model.Epc,
                SerialNumber = model.SerialNumber
            };
        }
    }
}
