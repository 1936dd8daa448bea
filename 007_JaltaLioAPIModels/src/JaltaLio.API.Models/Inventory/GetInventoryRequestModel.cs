using Newtonsoft.Json;
using JaltaLio.Common;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents get inventory request model
    /// </summary>
    public class GetInventoryRequestModel: GetInventoryBaseRequestModel
    {
        /// <summary>
        /// Inventory mode
        /// </summary>
        [JsonProperty("mode")]
        public TagInventoryMode? Mode { get; set; }
    }
}
