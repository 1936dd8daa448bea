/*
 * Generates and saves product tags through the tag service, filling every request with the session
 * and launch session ids from application preferences and the vendor id of the current user
 * context. A single save can carry tag identifier fields. A bulk save sends one model per serial
 * number. Generation asks for a quantity of new tags. A vendor must be selected first, because
 * Vendor.Id is read directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Tags;
using JaltaLio.Mobile.Application.Contracts.Services.Tags;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Core.Models.Tags;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Tags
{
    internal class WriteProductTagService : IWriteProductTagService
    {
        private readonly IUserContext _userContext;
        private readonly ITagService _tagService;
        private readonly IApplicationPreferences _applicationPreferences;

        public WriteProductTagService(IUserContext userContext, ITagService tagService, IApplicationPreferences applicationPreferences)
        {
            _userContext = userContext;
            _tagService = tagService;
            _applicationPreferences = applicationPreferences;
        }

        public Task SaveTag(int serialNumber, int productId, TagIdentifierFieldsModel tagIdentifier = null)
        {
            return _tagService.TagSave(new ExtendedTagSaveParamModel()
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                VendorId = _userContext.Vendor.Id,
                SerialNumber = serialNumber,
                ProductId = productId,
                TagIdentifierFields = tagIdentifier
            });
        }

        public Task SaveTags(int productId, IList<int> serialNumbers)
        {
            // Each serial number becomes its own model with the shared product, vendor and session
            // ids but no TagIdentifierFields. ToList builds the list eagerly, and an empty input
            // sends an empty list. For example, serials 7 and 8 for product 3 give two models that
            // differ only in SerialNumber.
            return _tagService.TagsSave(serialNumbers.Select(x => new ExtendedTagSaveParamModel()
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                VendorId = _userContext.Vendor.Id,
                SerialNumber = x,
                ProductId = productId
            }).ToList());
        }

        public Task<IReadOnlyList<TagGenResModel>> Generate(ProductModel product, int count)
        {
            return _tagService.TagsGenerate(new TagGenModel()
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                Quantity = count,
                ProductId = product.Id,
                VendorId = _userContext.Vendor.Id
            });
        }
    }
}
