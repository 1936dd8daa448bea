using Newtonsoft.Json;

namespace JaltaLio.API.Models.Products
{
    /// <summary>
    /// Represents product search request
    /// </summary>
    public class ProductsSearchRequest
    {
        /// <summary>
        /// Search string
        /// </summary>
        [JsonProperty("searchString")]
        public string SearchString { get; set; }

        /// <summary>
        /// Vendor id
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }
    }
}
