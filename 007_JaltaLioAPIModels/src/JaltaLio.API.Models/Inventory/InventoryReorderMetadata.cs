using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents the inventory reorder metadate model
    /// </summary>
    public class InventoryReorderMetadata : InventoryMetadata
    {
        /// <summary>
        /// The number of incoming products which were in the open purchase orders
        /// </summary>
        [JsonProperty("incomingQuantity")]
        public int IncomingQuantity { get; set; }

        /// <summary>
        /// The number of min items
        /// </summary>
        [JsonProperty("minQuantity")]
        public int MinQuantity { get; set; }

        /// <summary>
        /// The number of max items
        /// </summary>
        [JsonProperty("maxQuantity")]
        public int MaxQuantity { get; set; }

        /// <summary>
        /// The number of odered items
        /// </summary>
        [JsonProperty("orderQuantity")]
        public int OrderQuantity { get; set; }
    }
}
