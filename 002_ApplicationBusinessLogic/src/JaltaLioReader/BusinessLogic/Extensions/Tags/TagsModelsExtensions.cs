/*
 * Builds API tag request models from application tag models: tag generation, a single tag save,
 * and a batch save for one product. The batch overload turns each item into a SaveTagsModel
 * through the single item ToRequest. That in turn maps optional identifier fields through the
 * TagIdentifierFieldsModel overload, whose alias points the return type at the API namespace.
 * ToSaveProductTagsRequest builds a per-tag save model that carries vendor and product on each tag
 * instead.
 */
using System.Collections.Generic;
using System.Linq;

using JaltaLio.API.Models.Tags;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Tags;

using TagIdentifierFieldsModel = JaltaLio.API.Models.Tags.TagIdentifierFieldsModel;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Tags
{
    public static class TagsModelsExtensions
    {
        public static TagGenRequestModel ToRequest(this TagGenModel model)
        {
            return new TagGenRequestModel
            {
                LaunchSessionId = model.LaunchSessionId,
                SessionId = model.SessionId,
                VendorId = model.VendorId,
                ProductId = model.ProductId,
                Quantity = model.Quantity
            };
        }

        public static TagSaveParamRequestModel ToRequest(this TagSaveParamModel model)
        {
            return new TagSaveParamRequestModel
            {
                LaunchSessionId = model.LaunchSessionId,
                SessionId = model.SessionId,
                VendorId = model.VendorId,
                ProductId = model.ProductId,
                SerialNumber = model.SerialNumber
            };
        }

        public static SaveProductTagsRequestModel ToRequest(this IList<ExtendedTagSaveParamModel> models)
        {
            // First throws InvalidOperationException on an empty list. VendorId and ProductId come
            // from the first item only; later items' values are not checked.
            var model = models.First();
            return new SaveProductTagsRequestModel
            {
                VendorId = model.VendorId,
                ProductId = model.ProductId,
                Tags = models.Select(x => x.ToRequest()).ToList()
            };
        }

        /// <summary>
        /// The parameter is the application model, named in full. The return type resolves to the
        /// API model through the alias above.
        /// </summary>
        public static TagIdentifierFieldsModel ToRequest(this JaltaLio.Mobile.Application.Core.Models.Tags.TagIdentifierFieldsModel model)
        {
            return new TagIdentifierFieldsModel
            {
                Cost = model.Cost,
                ExpDate = model.ExpDate,
                LotNumber = model.LotNumber,
                SellBy = model.SellBy,
                SN = model.SN,
                SubLocationId = model.SubLocationId
            };
        }

        public static SaveTagsModel ToRequest(this ExtendedTagSaveParamModel model)
        {
            return new SaveTagsModel
            {
                SerialNumber = model.SerialNumber,
                TagIdentifierFields = model.TagIdentifierFields?.ToRequest()
            };
        }

        public static SaveProductTagsModel ToSaveProductTagsRequest(this ExtendedTagSaveParamModel model)
        {
            return new SaveProductTagsModel
            {
                SerialNumber = model.SerialNumber,
                VendorId = model.VendorId,
                ProductId = model.ProductId,
                TagIdentifierFields = model.TagIdentifierFields?.ToRequest()
            };
        }
    }
}
