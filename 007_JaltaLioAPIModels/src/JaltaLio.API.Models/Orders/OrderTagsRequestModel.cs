using Newtonsoft.Json;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order tags request model
    /// </summary>
    public class OrderTagsRequestModel
    {
        /// <summary>
        /// Order identifier
        /// </summary>
        [JsonProperty("orderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Item identifier
        /// </summary>
        [JsonProperty("itemId")]
        public int ItemId { get; set; }

        /// <summary>
        /// Vendor identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }
    }
}
