using Newtonsoft.Json;

namespace JaltaLio.API.Models.Users
{
    /// <summary>
    /// Represents company prefixes by vendor model
    /// </summary>
    public class CompanyPrefixesByVendorResponseModel
    {
        /// <summary>
        /// Comapany prefix identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Vendor identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Company prefix id value
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
