using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents tag identifier filter model
    /// </summary>
    public class TagIdentifierFilterModel : InventoryFilterModel
    {
        /// <summary>
        /// Company identifier
        /// </summary>
        [JsonProperty("vendorId")]
        public int VendorId { get; set; }
    }
}
