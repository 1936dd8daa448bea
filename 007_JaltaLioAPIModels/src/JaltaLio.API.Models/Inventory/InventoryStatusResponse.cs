using System;
using Newtonsoft.Json;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents inventory status response
    /// </summary>
    public class InventoryStatusResponse
    {
        /// <summary>
        /// Inventory status
        /// </summary>
        [JsonProperty("status")]
        public InventoryStatus Status { get; set; }

        /// <summary>
        /// Date the last tags scan
        /// </summary>
        [JsonProperty("lastModified")]
        public DateTime? LastModified { get; set; }
    }
}
