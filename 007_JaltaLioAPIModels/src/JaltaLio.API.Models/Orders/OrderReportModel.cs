using Newtonsoft.Json;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order report withs specific grouping
    /// </summary>
    public class OrderReportModel
    {
        /// <summary>
        /// Product title
        /// </summary>
        [JsonProperty("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Quantity of the order product
        /// </summary>
        [JsonProperty("Quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Product SKU
        /// </summary>
        [JsonProperty("Sku")]
        public string Sku { get; set; }

        /// <summary>
        /// Order name
        /// </summary>
        [JsonProperty("OrderName")]
        public string OrderName { get; set; }
    }
}
