using System.Collections.Generic;
using Newtonsoft.Json;
using JaltaLio.API.Models.Tags;
using JaltaLio.Common;
using JaltaLio.Constant.Enums.Orders;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order verify tag ids requets model
    /// </summary>
    public class OrderTagVerifyRequestModel : IVendorSpecificModel
    {
        /// <summary>
        /// Order tag verify request model constructor
        /// </summary>
        public OrderTagVerifyRequestModel()
        {
            // Starts empty so a request with no "tags" field yields an empty list rather than
            // null. The setter can still replace it with null.
            Tags = new List<TagRequestModel>();
        }

        /// <summary>
        /// Company identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Order identifer
        /// </summary>
        [JsonProperty("orderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Order status
        /// </summary>
        [JsonProperty("orderStatus")]
        public OrderStatus OrderStatus { get; set; }

        /// <summary>
        /// Tags dictionary
        /// </summary>
        [JsonProperty("tags")] 
        public List<TagRequestModel> Tags { get; set; }
    }
}
