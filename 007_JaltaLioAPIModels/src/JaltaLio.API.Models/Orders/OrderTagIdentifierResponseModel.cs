using Newtonsoft.Json;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order identifier model
    /// </summary>
    public class OrderTagIdentifierResponseModel
    {
        /// <summary>
        /// Tag identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Tag serial number
        /// </summary>
        [JsonProperty("serialNumber")]
        public long SerialNumber { get; set; }

        /// <summary>
        /// Serial number
        /// </summary>
        [JsonProperty("sn")]
        public string SN { get; set; }

        /// <summary>
        /// Expiration date
        /// </summary>
        [JsonProperty("expDate")]
        public string ExpDate { get; set; }

        /// <summary>
        /// Born date
        /// </summary>
        [JsonProperty("bornDate")]
        public string BornDate { get; set; }

        /// <summary>
        /// Lot number
        /// </summary>
        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        /// <summary>
        /// Cost
        /// </summary>
        [JsonProperty("cost")]
        public decimal? Cost { get; set; }

        /// <summary>
        /// Day left before expiration date
        /// </summary>
        [JsonProperty("expiry")]
        public int? Expiry { get; set; }

        /// <summary>
        /// Product age
        /// </summary>
        [JsonProperty("age")]
        public int? Age { get; set; }

        /// <summary>
        /// Epc
        /// </summary>
        [JsonProperty("epc")]
        public string EPC { get; set; }

        /// <summary>
        /// Items count per tag
        /// </summary>
        [JsonProperty("items")]
        public int? Items { get; set; }

        /// <summary>
        /// Sublocation identifier
        /// </summary>
        [JsonProperty("subLocationId")]
        public int? SubLocationId { get; set; }

        /// <summary>
        /// Archived date string
        /// </summary>
        [JsonProperty("archivedDateString")]
        public string ArchivedDateString { get; set; }

        /// <summary>
        /// Absent date string
        /// </summary>
        [JsonProperty("absentDateString")]
        public string AbsentDateString { get; set; }

        /// <summary>
        /// Seen date local string
        /// </summary>
        [JsonProperty("seenDateLocalString")]
        public string SeenDateLocalString { get; set; }

        /// <summary>
        /// Verified at the origin
        /// </summary>
        [JsonProperty("originVerified")]
        public bool OriginVerified { get; set; }

        /// <summary>
        /// Verified at the destination
        /// </summary>
        [JsonProperty("destinationVerified")]
        public bool DestinationVerified { get; set; }
    }
}
