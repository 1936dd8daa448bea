using System;
using Newtonsoft.Json;
using JaltaLio.Common;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents get inventory details request model
    /// </summary>
    [Obsolete("Delete when everybody updates to 8.0")]
    public class GetInventoryDetailsRequestModel : GetInventoryTagsPaginatedRequestModel
    {
        /// <summary>
        /// Inventory mode
        /// </summary>
        [JsonProperty("mode")]
        public TagInventoryMode? Mode { get; set; }

        /// <summary>
        /// Scan sub type
        /// </summary>
        [JsonProperty("scanSubType")]
        public ScanSubTypes? ScanSubType { get; set; }
    }
}
