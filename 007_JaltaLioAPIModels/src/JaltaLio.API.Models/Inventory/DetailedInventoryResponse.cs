using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents detailed inventory response model
    /// </summary>
    [Obsolete]
    public class DetailedInventoryResponse
    {
        /// <summary>
        /// Tags
        /// </summary>
        [JsonProperty("tags")]
        public List<TagModelBase> Tags { get; set; }
        /// <summary>
        /// Inventory status
        /// </summary>
        [JsonProperty("status")]
        public InventoryStatus Status { get; set; }
        /// <summary>
        /// Inventory count
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Constructor of DetailedInventoryResponse
        /// </summary>
        public DetailedInventoryResponse()
        {
            // Starts empty so a response built without tags serializes as an empty array rather
            // than null. The setter can still replace it, null included.
            Tags = new List<TagModelBase>();
        }
    }
}
