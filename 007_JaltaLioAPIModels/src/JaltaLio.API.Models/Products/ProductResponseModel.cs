using System;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums.Products;

namespace JaltaLio.API.Models.Products
{
    /// <summary>
    /// Represents product response model
    /// </summary>
    public class ProductResponseModel
    {
        /// <summary>
        /// Product identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Category
        /// </summary>
        [JsonProperty("category")]
        public string Category { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Item number
        /// </summary>
        [JsonProperty("itemNumber")]
        public string ItemNumber { get; set; }

        /// <summary>
        /// Comapny prefix
        /// </summary>
        [JsonProperty("companyPrefix")]
        public string CompanyPrefix { get; set; }

        /// <summary>
        /// SKU
        /// </summary>
        [JsonProperty("sku")]
        public string Sku { get; set; }

        /// <summary>
        /// GTIN
        /// </summary>
        [JsonProperty("gtin")]
        public string Gtin { get; set; }

        /// <summary>
        /// Product properties
        /// </summary>
        [JsonProperty("properties")]
        public string Properties { get; set; }

        /// <summary>
        /// Product items per tag
        /// </summary>
        [JsonProperty("itemsPerTag")]
        public int ItemsPerTag { get; set; } = 1;

        /// <summary>
        /// Product key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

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
        /// Datetime update
        /// </summary>
        [JsonProperty("updated")]
        public DateTime Updated { get; set; }

        /// <summary>
        /// Show deleted products or not
        /// </summary>
        [JsonProperty("isDeleted")]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Product status
        /// </summary>
        [JsonProperty("status")]
        public ProductStatus Status { get; set; }
    }
}
