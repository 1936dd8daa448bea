/*
 * Generates and saves tags for assets through the assets service, stamping each request with the
 * session and launch session ids from application preferences and the vendor id of the current
 * user context. It offers the same operations as the product tag writer, but sends the product id
 * as MobileAssetId. Every call needs a selected vendor, because Vendor.Id is read without a null
 * check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Assets;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Tags;
using JaltaLio.Mobile.Application.Contracts.Services.Assets;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using System;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Tags
{
    internal class WriteAssetsTagService : IWriteAssetsTagService
    {
        private readonly IUserContext _userContext;
        private readonly IAssetsService _assetsService;
        private readonly IApplicationPreferences _applicationPreferences;

        public WriteAssetsTagService(IUserContext userContext, IAssetsService assetsService, IApplicationPreferences applicationPreferences)
        {
            _userContext = userContext;
            _assetsService = assetsService;
            _applicationPreferences = applicationPreferences;
        }

        /// <summary>
        /// The save task is returned without being awaited, so failures surface where the caller
        /// awaits it.
        /// </summary>
        public Task SaveTag(int serialNumber, int productId, TagIdentifierFieldsModel tagIdentifier = null)
        {
            return _assetsService.AssetsSave(new Core.Models.Assets.AssetSaveModel()
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                VendorId = _userContext.Vendor.Id,
                SerialNumber = serialNumber,
                MobileAssetId = productId
            });
        }

        public Task<IReadOnlyList<TagGenResModel>> Generate(ProductModel product, int count)
        {
            // Asks for count new tags for the product, and AssetssGenerate returns the generated
            // results as TagGenResModel items.
            return _assetsService.AssetssGenerate(new Core.Models.Assets.AssetGenModel()
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                Quantity = count,
                MobileAssetId = product.Id,
                VendorId = _userContext.Vendor.Id
            });
        }

        public Task SaveTags(int productId, IList<int> serialNumbers)
        {
            // Saving several serial numbers at once is not offered for assets; every call throws
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
