/*
 * Core tag fields; Newtonsoft attributes fix the JSON names of all but InventoryStatus.
 */
using Newtonsoft.Json;
using System;

namespace JaltaLio.API.Models.Inventory
{
    public class TagModelBase
    {
        [JsonProperty("Key")]
        public string Key { get; set; }

        [JsonProperty("SerialNumber")]
        public long SerialNumber { get; set; }

        /// <summary>
        /// Still serialized, but use now raises a compiler warning pointing to the status string.
        /// </summary>
        [Obsolete("Use TagInventoryStatus == 'Hidden'")]
        [JsonProperty("Hidden")]
        public bool Hidden { get; set; }

        /// <summary>
        /// see JaltaLio.Constant.Enums.Inventories.TagInventoryStatus
        /// </summary>
        public string InventoryStatus { get; set; }
    }
}
