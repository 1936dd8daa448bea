using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Products
{
    /// <summary>
    /// Represents get product response model
    /// </summary>
    public class GetProductsResponse
    {
        /// <summary>
        /// Products list
        /// </summary>
        [JsonProperty("products")]
        public List<ProductResponseModel> Products { get; set; }

        /// <summary>
        /// Total number of products
        /// </summary>
        [JsonProperty("totalCount")]
        public int TotalCount { get; set; }

        /// <summary>
        /// Number of products for action
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Total number of pages
        /// </summary>
        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }

        /// <summary>
        /// Current page
        /// </summary>
        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }
    }
}
