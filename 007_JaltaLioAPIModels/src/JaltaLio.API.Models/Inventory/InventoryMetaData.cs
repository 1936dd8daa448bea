using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents the inventory metadate model
    /// </summary>
    public class InventoryMetadata
    {
        /// <summary>
        /// The number of products in the inventory
        /// </summary>
        [JsonProperty("productsCount")]
        public int ProductsCount { get; set; }

        /// <summary>
        /// The number of items in the inventory
        /// </summary>
        [JsonProperty("itemsCount")]
        public int ItemsCount { get; set; }

        /// <summary>
        /// The number of tags in the inventory
        /// </summary>
        [JsonProperty("tagsCount")]
        public int TagsCount { get; set; }
    }
}
