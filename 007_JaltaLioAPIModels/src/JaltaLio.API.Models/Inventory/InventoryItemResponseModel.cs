using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents inventory item response model
    /// </summary>
    public class InventoryItemResponseModel
    {
        /// <summary>
        /// Quantity
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; set; }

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
        /// SKU
        /// </summary>
        [JsonProperty("sku")]
        public string Sku { get; set; }

        /// <summary>
        /// Product properties
        /// </summary>
        [JsonProperty("properties")]
        public IEnumerable<string> Properties { get; set; }

        /// <summary>
        /// Product properties (string format)
        /// </summary>
        [JsonProperty("propertiesString")]
        public string PropertiesString { get; set; }

        /// <summary>
        /// Item title (Name + Category + Properties)
        /// </summary>
        [JsonProperty("title")]
        public string Title => Name + " " + Category + " " + PropertiesString;
    }
}
