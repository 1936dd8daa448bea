using System;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Tags
{
    /// <summary>
    /// Represents save tags model
    /// </summary>
    public class SaveTagsModel
    {
        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty("serialNumber")]
        public int SerialNumber { get; set; }

        /// <summary>
        /// Identifier fields
        /// </summary>
        [JsonProperty("tagIdentifierFields")]
        public TagIdentifierFieldsModel TagIdentifierFields { get; set; }
    }

    /// <summary>
    /// Represents tag tail fields model
    /// </summary>
    public class TagIdentifierFieldsModel
    {
        /// <summary>
        /// Expiration date
        /// </summary>
        [JsonProperty("expDate")]
        public DateTime? ExpDate { get; set; }

        /// <summary>
        /// Lot number
        /// </summary>
        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        /// <summary>
        /// Sell by date
        /// </summary>
        [JsonProperty("sellBy")]
        public DateTime? SellBy { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty("sn")]
        public string SN { get; set; }

        /// <summary>
        /// Cost
        /// </summary>
        [JsonProperty("cost")]
        public decimal? Cost { get; set; }

        /// <summary>
        /// Sublocatuin identifier
        /// </summary>
        [JsonProperty("subLocationId")]
        public int? SubLocationId { get; set; }
    }
}
