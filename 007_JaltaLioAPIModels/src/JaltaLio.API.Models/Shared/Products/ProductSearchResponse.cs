using Newtonsoft.Json;

namespace JaltaLio.API.Models.Products
{
    /// <summary>
    /// Represents get product serach response model
    /// </summary>
    public class ProductSearchResponse
    {
        /// <summary>
        /// Product title
        /// </summary>
        [JsonProperty("fullTitle")]
        public string FullTitle { get; set; }

        /// <summary>
        /// Product title
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Product sku
        /// </summary>
        [JsonProperty("sku")]
        public string Sku { get; set; }

        /// <summary>
        /// Product identifier
        /// </summary>
        [JsonProperty("productId")]
        public int ProductId { get; set; }

        /// <summary>
        /// Proudct items per tags count
        /// </summary>
        [JsonProperty("itemsPerTag")]
        public int ItemsPerTag { get; set; }
    }
}
