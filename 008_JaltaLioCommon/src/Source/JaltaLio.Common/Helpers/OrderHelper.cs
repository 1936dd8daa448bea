/*
 * Order rule tables and helpers. StatusFlow lists the statuses an order may move to from each
 * status. OriginTypeFlow and DestinationTypeFlow list the location types allowed at each end for
 * each order type. GetAvailableStatuses reads StatusFlow and appends the current status itself.
 * Statuses that are not keys in StatusFlow, such as Cancelled, have no onward transitions.
 * GenerateOrderName returns a caller-supplied name or builds one from the order type and a random
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using OrderStatus = JaltaLio.Constant.Enums.Orders.OrderStatus;

namespace JaltaLio.Common.Helpers
{
    using LocationTypes = JaltaLio.Constant.Enums.LocationTypes;

    public static class OrderHelper
    {
        private const string Transfer = "Transfer";
        private const string Sales = "Sales";
        private const string Purchase = "Purchase";

        /// <summary>
        /// Shared by the Transfer entries: a transfer may start at a warehouse, store or supplier,
        /// but may end only at a warehouse or store.
        /// </summary>
        private static readonly LocationTypes[] dcStoreSupplierArray = {
            LocationTypes.Warehouse, LocationTypes.Store, LocationTypes.Supplier
        };

        private static readonly LocationTypes[] dcStoreArray = {
            LocationTypes.Warehouse, LocationTypes.Store
        };

        /// <summary>
        /// Order status and available status(es) that could be reached from the current status.
        /// </summary>
        public static readonly Dictionary<OrderStatus, IEnumerable<OrderStatus>> StatusFlow = new Dictionary<OrderStatus, IEnumerable<OrderStatus>>
        {
            { OrderStatus.Pending, new[] { OrderStatus.InProgress, OrderStatus.Cancelled } },
            { OrderStatus.InProgress, new[] { OrderStatus.Delivered, OrderStatus.Closed, OrderStatus.Cancelled } },
            { OrderStatus.Delivered, new[] { OrderStatus.Received, OrderStatus.Cancelled } },
            { OrderStatus.Pick, new[] { OrderStatus.PickComplete, OrderStatus.Cancelled } },
            { OrderStatus.PickComplete, new[] { OrderStatus.Scanned, OrderStatus.Closed, OrderStatus.Cancelled } },
            { OrderStatus.Received, new[] { OrderStatus.Closed } },
            { OrderStatus.Scanned, new[] { OrderStatus.Labeled } },
            { OrderStatus.Labeled, new[] { OrderStatus.Shipped, OrderStatus.Closed, OrderStatus.Cancelled } },
            { OrderStatus.Shipped, new[] { OrderStatus.Received, OrderStatus.Cancelled } },
            { OrderStatus.Closed, new[] { OrderStatus.InProgress } },
            { OrderStatus.Receive, new[] { OrderStatus.ReceiveComplete, OrderStatus.Cancelled } },
            { OrderStatus.ReceiveComplete, new[] { OrderStatus.Closed, OrderStatus.Cancelled } },
        };
        
        /// <summary>
        /// Only Purchase, Sale and Transfer are keys. Indexing either flow table with another order
        /// type throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<OrderType, IEnumerable<LocationTypes>> OriginTypeFlow = new Dictionary<OrderType, IEnumerable<LocationTypes>>
        {
            { OrderType.Purchase, new [] { LocationTypes.Supplier } },
            { OrderType.Sale, new [] { LocationTypes.Warehouse } },
            { OrderType.Transfer, dcStoreSupplierArray }
        };

        public static readonly Dictionary<OrderType, IEnumerable<LocationTypes>> DestinationTypeFlow = new Dictionary<OrderType, IEnumerable<LocationTypes>>
        {
            { OrderType.Purchase, new [] { LocationTypes.Warehouse } },
            { OrderType.Sale, new [] { LocationTypes.Store } },
            { OrderType.Transfer, dcStoreArray }
        };

        public static string GenerateOrderName(OrderType? type, string name = null)
        {
            // A non-blank name always wins; a whitespace-only name counts as blank.
            if (!String.IsNullOrWhiteSpace(name))
            {
                return name;
            }
            // A null type, or any type not listed, falls through to "ORD".
            var typeString = type switch
            {
                OrderType.Transfer => Transfer,
                OrderType.Purchase => Purchase,
                OrderType.Sale => Sales,
                _ => "ORD"
            };

            // Random.Next excludes its upper bound, so the suffix runs from 10000 to 99998, giving
            // names such as "Sales order 48213".
            var random = new Random();
            return $"{typeString} order {random.Next(10000, 99999)}";
        }

        /// <summary>
        /// Returns all available statuses, including passed status
        /// </summary>
        public static List<OrderStatus> GetAvailableStatuses(OrderStatus status)
        {
            // TryGetValue avoids throwing for statuses without an entry: Cancelled yields a list
            // holding only Cancelled. ToList makes a new list, so the Add below never touches the
            // shared table. Example: Pending gives [InProgress, Cancelled, Pending].
            var statuses = StatusFlow.TryGetValue(status, out var next) ? next.ToList() : new List<OrderStatus>();
            // add support of one-way status <-> status flow
            statuses.Add(status);
            return statuses;
        }
    }
}
