/*
 * Maps products from the local database entity and from the API response into ProductModel, and
 * maps product search parameters into the API request model. The two ToModel overloads differ in
 * their sources and coverage. The entity one reads Id from IdServ, Updated from UpdateDate and
 * Gtin from GTIN, and it sets no CompanyPrefix or ItemNumber. The response overload copies both of
 * those.
 */
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.API.Models.Products;
using JaltaLio.Mobile.Infrastructure.API.Client.Models.Products;
using JaltaLio.Mobile.LocalDb.Core.Domain;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Products
{
    public static class ProductModelsExtensions
    {
        /// <summary>
        /// Fields the entity does not supply, such as CompanyPrefix, ItemNumber and ImageUrl, keep
        /// the ProductModel defaults.
        /// </summary>
        public static ProductModel ToModel(this ProductEntity model)
        {
            return new ProductModel
            {
                Category = model.Category,
                Id = model.IdServ,
                Name = model.Name,
                Sku = model.Sku,
                ItemsPerTag = model.ItemsPerTag,
                Key = model.Key,
                Properties = model.Properties,
                Updated = model.UpdateDate,
                IsDeleted = model.IsDeleted,
                Gtin = model.GTIN,
                Size = model.Size,
                Color = model.Color,
                Weight = model.Weight,
                Status = model.Status
            };
        }

        public static ProductModel ToModel(this ProductResponseModel response)
        {
            return new ProductModel
            {
                Category = response.Category,
                Id = response.Id,
                Name = response.Name,
                Sku = response.Sku,
                ItemsPerTag = response.ItemsPerTag,
                Key = response.Key,
                Properties = response.Properties,
                Updated = response.Updated,
                IsDeleted = response.IsDeleted,
                Gtin = response.Gtin,
                Size = response.Size,
                Color = response.Color,
                Weight = response.Weight,
                CompanyPrefix = response.CompanyPrefix,
                ItemNumber = response.ItemNumber,
                Status = response.Status
            };
        }

        /// <summary>
        /// Session, vendor, keyword, status and paging values (Offset, Take, Order) are copied
        /// unchanged. ShowDeleted is passed through, so the caller decides whether deleted products
        /// come back.
        /// </summary>
        public static ProductSearchParamRequestModel ToRequest(this ProductSearchParamModel model)
        {
            return new ProductSearchParamRequestModel
            {
                SessionId = model.SessionId,
                DateFrom = model.DateFrom,
                Keyword = model.Keyword,
                LaunchSessionId = model.LaunchSessionId,
                Offset = model.Offset,
                Order = model.Order,
                Take = model.Take,
                VendorId = model.VendorId,
                Status = model.Status,
                ShowDeleted = model.ShowDeleted
            };
        }
    }
}
