using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represent order order product item response model which has different names for properites
    /// We use it because Mobile depends on DB structure
    /// </summary>
    public class OrderDetailResponseModel
    {
        /// <summary>
        /// Order response model
        /// </summary>
        [JsonProperty("order")]
        public OrderResponseModel Order { get; set; }

        /// <summary>
        /// List of order product items
        /// </summary>
        [JsonProperty("orderItems")]
        public List<OrderProductItemResponseModel> OrderItems { get; set; }
    }

    /// <summary>
    /// Represents order product item response model
    /// </summary>
    public class OrderProductItemResponseModel
    {
        /// <summary>
        /// Order product identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Product identifier
        /// </summary>
        [JsonProperty("productId")]
        public int ProductId { get; set; }

        /// <summary>
        /// Product key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Order identifier
        /// </summary>
        [JsonProperty("orderId")]
        public int OrderId { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        [JsonProperty("expiry")]
        public DateTime? ExpDate { get; set; }

        /// <summary>
        /// Lot number
        /// </summary>
        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        /// <summary>
        /// Born date
        /// </summary>
        [JsonProperty("age")]
        public DateTime? BornDate { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty("sn")]
        public string SN { get; set; }

        /// <summary>
        /// Sell by date
        /// </summary>
        [JsonProperty("sellBy")]
        public DateTime? SellBy { get; set; }

        /// <summary>
        /// Unit cost
        /// </summary>
        [JsonProperty("cost")]
        public decimal? Cost { get; set; }

        /// <summary>
        /// Item number
        /// </summary>
        [JsonProperty("itemNumber")]
        public string ItemNumber { get; set; }

        /// <summary>
        /// Company prefix
        /// </summary>
        [JsonProperty("companyPrefix")]
        public string CompanyPrefix { get; set; }

        /// <summary>
        /// Verified at origin location
        /// </summary>
        [JsonProperty("originVerified")]
        public int? OriginVerified { get; set; }

        /// <summary>
        /// Verified at destination location
        /// </summary>
        [JsonProperty("destinationVerified")]
        public int? DestinationVerified { get; set; }

        /// <summary>
        /// Order product items per tag
        /// </summary>
        [JsonProperty("itemsPerTag")]
        public int ItemsPerTag { get; set; }

        /// <summary>
        /// Order product quantity
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Order product title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Order product full title
        /// </summary>
        [JsonProperty("fullTitle")]
        public string FullTitle{ get; set; }

        /// <summary>
        /// SKU
        /// </summary>
        [JsonProperty("sku")]
        public string Sku { get; set; }

        /// <summary>
        /// Marks that record was deleted
        /// </summary>
        [JsonProperty("deleted")]
        public bool Deleted { get; set; }

        /// <summary>
        /// Color
        /// </summary>
        [JsonProperty("color")]
        public string Color { get; set; }

        /// <summary>
        /// Size
        /// </summary>
        [JsonProperty("size")]
        public string Size { get; set; }

        /// <summary>
        /// Weight
        /// </summary>
        [JsonProperty("weight")]
        public string Weight { get; set; }

        /// <summary>
        /// Product name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Expectefd tags
        /// </summary>
        [JsonProperty("tags")]
        public List<OrderItemTagAllocationResponseModel> Tags { get; set; }
    }
}
