using Newtonsoft.Json;
using JaltaLio.Common;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents get inventory base request model
    /// </summary>
    public class GetInventoryBaseRequestModel : IVendorSpecificModel
    {
        /// <summary>
        /// Company identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }

        /// <summary>
        /// Location type
        /// </summary>
        [JsonProperty("locationType")]
        public string LocationType { get; set; }

        /// <summary>
        /// Location identifier
        /// </summary>
        [JsonProperty("locationId")]
        public int LocationId { get; set; }
    }
}
