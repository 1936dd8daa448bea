using System;
using Newtonsoft.Json;
using JaltaLio.Common;
using JaltaLio.Constant.Enums.Inventories;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents get inventory details request model
    /// </summary>
    public class GetInventoryTagsPaginatedRequestModel : GetInventoryBaseRequestModel
    {
        /// <summary>
        /// Tags count to take
        /// </summary>
        [JsonProperty("take")]
        public int? Take { get; set; }

        /// <summary>
        /// Tags count to skip
        /// </summary>
        [JsonProperty("skip")]
        public int? Skip { get; set; }

        /// <summary>
        /// Inventory date
        /// </summary>
        [JsonProperty("dateFrom")]
        public DateTime? DateFrom { get; set; }

        /// <summary>
        /// Inventory modes
        /// </summary>
        [JsonProperty("tagInventoryMode")]
        public TagInventoryMode[] TagInventoryModes { get; set; }

        /// <summary>
        /// Creates instance of GetInventoryTagsPaginatedRequestModel
        /// </summary>
        public GetInventoryTagsPaginatedRequestModel()
        {
            // Defaults to an empty array so an omitted "tagInventoryMode" leaves zero modes
            // instead of null. Array.Empty returns one shared zero-length instance, so nothing is
            // allocated per request and nothing can be written into it.
            TagInventoryModes = Array.Empty<TagInventoryMode>();
        }
    }
}
