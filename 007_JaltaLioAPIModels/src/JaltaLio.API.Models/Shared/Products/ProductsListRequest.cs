using System;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums.Products;

namespace JaltaLio.API.Models.Products
{
    /// <summary>
    /// Represents product list search request
    /// </summary>
    public class ProductsListRequest: ProductsSearchRequest
    {
        /// <summary>
        /// Company prefix identifier
        /// </summary>
        [JsonProperty("companyPrefixId")]
        public int? CompanyPrefixId { get; set; }

        /// <summary>
        /// Supplier identifier
        /// </summary>
        [JsonProperty("supplierId")]
        public int? SupplierId { get; set; }

        /// <summary>
        /// Product status
        /// </summary>
        [JsonProperty("status")]
        public ProductStatus? Status { get; set; }

        /// <summary>
        /// Offset
        /// </summary>
        [JsonProperty("offset")]
        public int Offset { get; set; }

        /// <summary>
        /// Order by
        /// </summary>
        [JsonProperty("orderBy")]
        public ProductOrderField OrderBy { get; set; }

        /// <summary>
        /// Take
        /// </summary>
        [JsonProperty("take")]
        public int Take { get; set; }

        /// <summary>
        /// Ascending or descending
        /// </summary>
        [JsonProperty("asc")]
        public bool Asc { get; set; }

        /// <summary>
        /// Show deleted products or not
        /// </summary>
        [JsonProperty("showDeleted")]
        public bool ShowDeleted { get; set; }

        /// <summary>
        /// Date from (created products in the interval)
        /// </summary>
        [JsonProperty("dateFrom")]
        public DateTime? DateFrom { get; set; }
    }
}
