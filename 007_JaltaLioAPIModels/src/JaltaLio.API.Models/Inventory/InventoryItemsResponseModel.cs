using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents inventory items list response model
    /// </summary>
    public class InventoryItemsResponseModel
    {
        /// <summary>
        /// Inventory items
        /// </summary>
        [JsonProperty("items")]
        public List<InventoryItemResponseModel> Items { get; set; }

        /// <summary>
        /// Inventory items response model constructor
        /// </summary>
        public InventoryItemsResponseModel()
        {
            // Starts empty so an empty result serializes as an empty list rather than null.
            Items = new List<InventoryItemResponseModel>();
        }
    }
}
