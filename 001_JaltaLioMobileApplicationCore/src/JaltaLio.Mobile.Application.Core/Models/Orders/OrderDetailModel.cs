/*
 * An order with its product lines, which can be deep-copied and summarized for quantity and
 * verification.
 */
using JaltaLio.Mobile.Application.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public class OrderDetailModel : ICloneable
    {
        public OrderModel Order { get; set; }

        public List<OrderProductItemModel> OrderItems { get; set; } = new List<OrderProductItemModel>();

        /// <summary>
        /// Clones the order and each line as well, so the copy shares no order or line with the
        /// source; Order must not be null here.
        /// </summary>
        public object Clone()
        {
            var result = (OrderDetailModel)MemberwiseClone();
            result.Order = (OrderModel)Order.Clone();
            result.OrderItems = OrderItems.Select(x => (OrderProductItemModel)x.Clone()).ToList();
            return result;
        }

        /// <summary>
        /// The line quantities are summed, and that sum is returned in both branches. For example,
        /// lines of 2 and 3 give 5.
        /// </summary>
        public int GetQuantity()
        {
            var count = OrderItems.Sum(x => x.Quantity);
            return count != Order.Quantity
                ? count
                : Order.Quantity;
        }

        public bool IsAnyVerifiedTags()
        {
            if (OrderItems.Empty())
            {
                return false;
            }

            // Each line adds its origin verified count, or its destination count when the origin
            // count is null, or else zero; any positive total returns true.
            return OrderItems.Sum(x => x.OriginVerified ?? x.DestinationVerified ?? 0) > 0;
        }
    }
}
