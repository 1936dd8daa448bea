/*
 * Turns product data, from the UI model or the local database entity, into order line item models.
 * Tag values become per-tag allocation models that carry origin and destination verification
 * flags. The file also converts between order types and order filter types, and parses location
 * type names. The product overloads call the string tag overload for each tag, so every tag gets
 * the same flags as its line. A line's verified counts equal its tag count when the matching flag
 * is set. ToOrderFilterType and ToOrderType undo each other for Purchase, Sale and Transfer, but
 * only ToOrderFilterType has a fallback for other values; ToOrderType throws.
 */
using JaltaLio.Constant;
using JaltaLio.Constant.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.LocalDb.Core.Domain;
using System.Collections.Generic;
using System.Linq;
using Tag = JaltaLio.Common.Tag;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders
{
    public static class LocationExtensions
    {
        /// <summary>
        /// The parse ignores case, and Enum.TryParse also accepts a numeric string even when no
        /// member has that value. A null or unknown name makes TryParse return false, and then the
        /// ArgumentException is thrown.
        /// </summary>
        public static LocationTypes ToLocation(this string locationType)
        {
            return System.Enum.TryParse(locationType, true, out LocationTypes type) ? type : throw new System.ArgumentException($"{locationType} can not be converted to known locations");
        }
    }


    public static class OrderModelsExtensions
    {
        /// <summary>
        /// Builds a line item with no tags, so the tag list and verified counts keep their
        /// defaults. Unlike the tagged overloads, Title comes from model.Title, and CompanyPrefix
        /// and FullTitle are copied.
        /// </summary>
        public static OrderProductItemModel ToModel(this ProductModel model, int quantity)
        {
            return new OrderProductItemModel
            {
                ProductId = model.Id,
                Sku = model.Sku,
                ItemsPerTag = model.ItemsPerTag,
                Title = model.Title,
                CompanyPrefix = model.CompanyPrefix,
                Key = model.Key,
                Quantity = quantity,
                FullTitle = model.FullTitle,
                Size = model.Size,
                Color = model.Color,
                Weight = model.Weight,
                ImageUrl = model.ImageUrl
            };
        }

        /// <summary>
        /// When tags is null, both verified counts are zero and Tags is an empty list, never null.
        /// </summary>
        public static OrderProductItemModel ToModel(this ProductModel model, IEnumerable<string> tags, int quantity, bool originVerified = false, bool destinationVerified = false)
        {
            // tags is enumerated twice, once here by Count and again by Select below, so a lazy
            // sequence runs twice.
            var tagCount = tags?.Count() ?? 0;

            return new OrderProductItemModel
            {
                ProductId = model.Id,
                Sku = model.Sku,
                ItemsPerTag = model.ItemsPerTag,
                Title = model.Name,
                Key = model.Key,
                Quantity = quantity,
                OriginVerified = originVerified ? tagCount : 0,
                DestinationVerified = destinationVerified ? tagCount : 0,
                Tags = tags?.Select(x => x.ToModel(originVerified, destinationVerified)).ToList() ?? new List<OrderItemTagAllocationModel>(),
                Size = model.Size,
                Color = model.Color,
                Weight = model.Weight,
                ImageUrl = model.ImageUrl
            };
        }

        /// <summary>
        /// The local entity overload takes ProductId from IdServ and sets no ImageUrl or
        /// CompanyPrefix. Otherwise it matches the ProductModel overload above.
        /// </summary>
        public static OrderProductItemModel ToModel(this ProductEntity model, IEnumerable<string> tags, int quantity, bool originVerified = false, bool destinationVerified = false)
        {
            var tagCount = tags?.Count() ?? 0;

            return new OrderProductItemModel
            {
                ProductId = model.IdServ,
                Sku = model.Sku,
                Size = model.Size,
                Color = model.Color,
                Weight = model.Weight,
                ItemsPerTag = model.ItemsPerTag,
                Title = model.Name,
                Key = model.Key,
                Quantity = quantity,
                OriginVerified = originVerified ? tagCount : 0,
                DestinationVerified = destinationVerified ? tagCount : 0,
                Tags = tags?.Select(x => x.ToModel(originVerified, destinationVerified)).ToList() ?? new List<OrderItemTagAllocationModel>()
            };
        }

        /// <summary>
        /// A plain string tag produces an allocation with no TagSerialNumber.
        /// </summary>
        public static OrderItemTagAllocationModel ToModel(this string tag, bool originVerified = false, bool destinationVerified = false)
        {
            return new OrderItemTagAllocationModel
            {
                Tag = tag,
                OriginVerified = originVerified,
                DestinationVerified = destinationVerified
            };
        }

        /// <summary>
        /// Same as the string overload, but it also carries the tag's serial number.
        /// </summary>
        public static OrderItemTagAllocationModel ToModel(this Tag tag, bool originVerified = false, bool destinationVerified = false)
        {
            return new OrderItemTagAllocationModel
            {
                Tag = tag.Value,
                OriginVerified = originVerified,
                DestinationVerified = destinationVerified,
                TagSerialNumber = tag.SerialNumber
            };
        }

        /// <summary>
        /// Both flags are required here. They are set on the object that Clone returns, and the
        /// cast throws InvalidCastException if Clone returns some other type.
        /// </summary>
        public static OrderItemTagAllocationModel ToModel(this OrderItemTagAllocationModel tag, bool originVerified, bool destinationVerified)
        {
            var result = (OrderItemTagAllocationModel)tag.Clone();
            result.OriginVerified = originVerified;
            result.DestinationVerified = destinationVerified;
            return result;
        }

        public static OrderFilterType ToOrderFilterType(this OrderType orderType)
        {
            switch (orderType)
            {
                case OrderType.Purchase:
                    return OrderFilterType.Purchase;
                case OrderType.Sale:
                    return OrderFilterType.Sales;
                case OrderType.Transfer:
                    // Transfer orders show up under the Consignment filter.
                    return OrderFilterType.Consignment;
                default:
                    // All and any other unlisted value fall back to the All filter instead of
                    // failing.
                    return OrderFilterType.All;
            }
        }

        /// <summary>
        /// Every filter value outside the three listed ones, All included, throws. For All the
        /// message reads "orderType of type All is not supported".
        /// </summary>
        public static OrderType ToOrderType(this OrderFilterType orderType)
        {
            switch (orderType)
            {
                case OrderFilterType.Purchase:
                    return OrderType.Purchase;
                case OrderFilterType.Sales:
                    return OrderType.Sale;
                case OrderFilterType.Consignment:
                    return OrderType.Transfer;
                default:
                    throw new System.InvalidCastException($"{nameof(orderType)} of type {orderType} is not supported");
            }
        }
    }
}
