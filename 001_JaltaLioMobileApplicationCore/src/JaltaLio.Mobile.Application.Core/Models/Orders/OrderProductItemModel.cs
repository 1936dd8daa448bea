/*
 * One product line of an order. It holds the product's identity, lot and date data, cost,
 * verification counts and the tags allocated to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public class OrderProductItemModel : ICloneable
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public string Key { get; set; }

        public int OrderId { get; set; }

        public DateTime? ExpDate { get; set; }

        public string LotNumber { get; set; }

        public DateTime? BornDate { get; set; }

        public string SN { get; set; }

        public DateTime? SellBy { get; set; }

        public decimal? Cost { get; set; }

        public string ItemNumber { get; set; }

        public string CompanyPrefix { get; set; }

        /// <summary>
        /// Null and zero differ here: OrderDetailModel.IsAnyVerifiedTags falls back to
        /// DestinationVerified only when OriginVerified is null.
        /// </summary>
        public int? OriginVerified { get; set; }

        public int? DestinationVerified { get; set; }

        public int ItemsPerTag { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// Starts as an empty list; Clone's Select would throw if it were set to null.
        /// </summary>
        public List<OrderItemTagAllocationModel> Tags { get; set; } = new List<OrderItemTagAllocationModel>();

        public string Title { get; set; }

        public string FullTitle { get; set; }

        public string Sku { get; set; }

        public string Size { get; set; }

        public string Color { get; set; }

        public string Weight { get; set; }

        public bool Deleted { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// The line itself is copied shallowly, then Tags is replaced by a list of cloned
        /// allocations, so changing a copy's tags leaves the source line untouched.
        /// </summary>
        public object Clone()
        {
            var result = (OrderProductItemModel)MemberwiseClone();
            result.Tags = Tags.Select(x => (OrderItemTagAllocationModel)x.Clone()).ToList();
            return result;
        }
    }
}
