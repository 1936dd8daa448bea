using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using System;
using System.Collections.Generic;

namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public class OrderFilterModel : ICloneable
    {
        /// <summary>
        /// true if the list is sorted in ascending order (default false)
        /// </summary>
        public bool Asc { get; set; } = false;

        public LocationTypes? OriginType { get; set; }

        public int? OriginLocationId { get; set; }

        public LocationTypes? DestinationType { get; set; }

        public int? DestinationLocationId { get; set; }

        public int VendorId { get; set; }

        /// <summary>
        /// Order filter search string
        /// </summary>
        public string SearchString { get; set; } = "";

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>Gets or sets the sort direction</summary>
        public OrderDirection OrderDirection { get; set; }

        /// <summary>Gets or sets the order types and selected order statuses.</summary>
        public Dictionary<OrderType, List<OrderStatus>> OrderTypeStatuses { get; set; } = new Dictionary<OrderType, List<OrderStatus>>();

        /// <summary>
        /// Enum to order list by Order Status, CreateDate, ModifiedDate, Number, ExternalId, OriginLocationName, DestinationLocationName, Customer
        /// </summary>
        public OrderOrderField OrderBy { get; set; } = OrderOrderField.CreatedDate;

        public int Offset { get; set; }

        /// <summary>
        /// Page size for Offset paging, 10 unless set.
        /// </summary>
        public int Take { get; set; } = 10;

        public OrderPlacementType OrderPlacementType { get; set; }

        /// <summary>
        /// The copy is shallow. The clone shares the same OrderTypeStatuses dictionary and status
        /// lists, so adding to them affects both objects. ResetOrderFilterTypesToAll assigns a new
        /// dictionary and so separates them.
        /// </summary>
        public object Clone()
        {
            return (OrderFilterModel)MemberwiseClone();
        }

        public OrderDatePeriod? SelectedOrderDatePeriod { get; set; }

        /// <summary>
        /// Provides a way to quickly know if the filter is being used or not.
        /// </summary>
        public bool IsDefaultFilter()
        {
            // Only the keys of OrderTypeStatuses are checked, not the statuses in their lists.
            // SearchString, Offset, Take and the location filters are ignored. The Purchase key is
            // required only in Receiving mode.
            if (OrderBy == OrderOrderField.CreatedDate && !Asc &&
                !StartDate.HasValue && !EndDate.HasValue &&
                OrderTypeStatuses.ContainsKey(OrderType.Transfer) && OrderTypeStatuses.ContainsKey(OrderType.Sale) &&
                (OrderPlacementType != OrderPlacementType.Receiving || OrderTypeStatuses.ContainsKey(OrderType.Purchase)) &&
                OrderDirection == OrderDirection.DESC)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reset all order filter types
        /// </summary>
        public void ResetOrderFilterTypesToAll()
        {
            // Produces exactly the key layout that IsDefaultFilter accepts, with empty status
            // lists. Keep the two methods in step.
            OrderTypeStatuses = new Dictionary<OrderType, List<OrderStatus>>
            {
                {
                    OrderType.Transfer,
                    new List<OrderStatus>()
                },
                {
                    OrderType.Sale,
                    new List<OrderStatus>()
                }
            };

            // Depends on OrderPlacementType being set before this call. Calling it in another mode
            // leaves Purchase out.
            if (OrderPlacementType == OrderPlacementType.Receiving)
            {
                OrderTypeStatuses.Add(OrderType.Purchase, new List<OrderStatus>());
            }
        }

        public void ResetStartEndDate()
        {
            StartDate = null;
            EndDate = null;
        }

        /// <summary>
        /// Gets the supported order statuses by order type.
        /// </summary>
        /// <param name="orderType">Type of the order.</param>
        public static IEnumerable<OrderStatus> SupportedOrderStatusesByOrderType(OrderType orderType)
        {
            // This is an iterator, so an unsupported type throws NotSupportedException only when
            // the result is enumerated, not when the method is called.
            switch (orderType)
            {
                case OrderType.Transfer:
                    yield return OrderStatus.New;
                    yield return OrderStatus.Shipped;
                    yield return OrderStatus.Closed;
                    yield return OrderStatus.Cancelled;
                    yield return OrderStatus.PartiallyReceived;
                    yield return OrderStatus.Committed;
                    break;
                case OrderType.Purchase:
                    yield return OrderStatus.PartiallyReceived;
                    yield return OrderStatus.Committed;
                    yield return OrderStatus.Closed;
                    break;
                case OrderType.Sale:
                    yield return OrderStatus.Shipped;
                    yield return OrderStatus.Closed;
                    yield return OrderStatus.Cancelled;
                    break;
                default:
                    throw new NotSupportedException(
                        $"{orderType} is not mapped in {nameof(SupportedOrderStatusesByOrderType)}");
            }
        }
    }
}
