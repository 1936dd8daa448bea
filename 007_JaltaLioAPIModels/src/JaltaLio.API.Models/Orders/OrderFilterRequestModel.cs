using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using JaltaLio.API.Models.Bases;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order filter/sort request model
    /// </summary>
    public class OrderFilterRequestModel : FilterBaseRequest<OrderOrderField>
    {
        /// <summary>
        /// Order items name search string
        /// </summary>
        [JsonProperty("searchString")]
        public string SearchString { get; set; } = "";

        /// <summary>
        /// Origin location type
        /// </summary>
        [JsonProperty("originType")]
        public LocationTypes? OriginType { get; set; }

        /// <summary>
        /// Origin location identifier
        /// </summary>
        [JsonProperty("originLocationId")]
        public int? OriginLocationId { get; set; }

        /// <summary>
        /// Destination location type
        /// </summary>
        [JsonProperty("destinationType")]
        public LocationTypes? DestinationType { get; set; }

        /// <summary>
        /// Destination location identifier
        /// </summary>
        [JsonProperty("destinationLocationId")]
        public int? DestinationLocationId { get; set; }

        /// <summary>
        /// Order type
        /// </summary>
        [JsonProperty("orderType")]
        [Obsolete("OrderType parameter should be deleted when Mobile all Releases below 8.0 will be marked as deprecated")]
        public OrderType? OrderType { get; set; }

        /// <summary>
        /// Sorting
        /// </summary>
        [JsonProperty("asc")]
        public bool Asc { get; set; } = true;

        /// <summary>
        /// Vendor identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Order types
        /// </summary>
        [JsonProperty("orderTypes")]
        public List<OrderType> OrderTypes { get; set; } = new List<OrderType>();

        /// <summary>
        /// Order statuses
        /// </summary>
        [Obsolete("OrderStatuses parameter should be deleted when Mobile all Releases below 8.0 will be marked as deprecated")]
        [JsonProperty("orderStatuses")]
        public List<string> OrderStatuses { get; set; } = new List<string>();

        /// <summary>
        /// Order types to statuses mapping
        /// </summary>
        [JsonProperty("orderTypeStatuses")]
        public Dictionary<OrderType, List<OrderStatus>> OrderTypeStatuses { get; set; } = new Dictionary<OrderType, List<OrderStatus>>();

        /// <summary>
        /// From Date
        /// </summary>
        [JsonProperty("startDate")]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// To date
        /// </summary>
        [JsonProperty("endDate")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Mapping between statuses from DB and statuses for Mobile filter
        /// </summary>
        private Dictionary<string, OrderStatus> _orderStatusesMapping = new Dictionary<string, OrderStatus>()
         {
             { "new", Constant.Enums.Orders.OrderStatus.New},
             { "approved", Constant.Enums.Orders.OrderStatus.Approved},
             { "shipped", Constant.Enums.Orders.OrderStatus.Shipped}
         };

        /// <summary>
        /// Constructor
        /// </summary>
        public OrderFilterRequestModel()
        {
            // These are defaults for base-class members. Values in the request body are applied
            // after the constructor runs, so they override these.
            OrderBy = OrderOrderField.CreatedDate;
            // A request with no "take" gets a page of 10 orders.
            Take = 10;
        }

        /// <summary>
        /// Converts order statuses throught mapping
        /// </summary>
        [Obsolete("OrderStatuses parameter should be deleted when Mobile all Releases below 8.0 will be marked as deprecated")]
        public List<OrderStatus> GetOrderStatuses()
        {
            // An empty or fully unrecognised OrderStatuses gives an empty list, never null.
            var orderStatuses = new List<OrderStatus>();

            // The mapping keys are lower-case, so input is lowered first. Select is lazy and runs
            // once, inside the loop. A null OrderStatuses makes Select throw
            // ArgumentNullException.
            var lowerStatuses = OrderStatuses.Select(x => x.ToLowerInvariant());

            // Output follows input order. Duplicates are kept: ["new","NEW"] yields [New, New].
            foreach (var status in lowerStatuses)
            {
                // The explicit mapping is checked before enum parsing, so its entries decide the
                // result for "new", "approved" and "shipped".
                if (_orderStatusesMapping.ContainsKey(status))
                {
                    orderStatuses.Add(_orderStatusesMapping[status]);
                }
                else if (Enum.TryParse<OrderStatus>(status, true, out var parsedStatus))
                {
                    // TryParse ignores case and also accepts numeric strings such as "5", even
                    // when no member has that value. Strings that fail both lookups are dropped
                    // silently. Example: ["New","bogus","Shipped"] gives [New, Shipped].
                    orderStatuses.Add(parsedStatus);
                }
            }

            return orderStatuses;
        }
    }
}
