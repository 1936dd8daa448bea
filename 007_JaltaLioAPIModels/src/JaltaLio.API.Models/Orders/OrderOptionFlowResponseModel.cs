using System.Collections.Generic;
using Newtonsoft.Json;
using JaltaLio.Common.Helpers;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order option flow (types, statuses) response model
    /// </summary>
    public class OrderOptionFlowResponseModel
    {
        /// <summary>
        /// Order origin type flow
        /// </summary>
        [JsonProperty("originTypeFlow")]
        public Dictionary<OrderType, IEnumerable<LocationTypes>> OriginTypeFlow => OrderHelper.OriginTypeFlow;

        /// <summary>
        /// Order destination type flow
        /// </summary>
        [JsonProperty("destinationTypeFlow")]
        public Dictionary<OrderType, IEnumerable<LocationTypes>> DestinationTypeFlow => OrderHelper.DestinationTypeFlow;

        /// <summary>
        /// Order status flow
        /// </summary>
        [JsonProperty("statusFlow")]
        public Dictionary<OrderStatus, IEnumerable<OrderStatus>> StatusFlow => OrderHelper.StatusFlow;
    }
}
