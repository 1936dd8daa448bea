using System;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Inventory
{
    /// <summary>
    /// Represents handheld reader info response model
    /// </summary>
    public class HandheldReaderInfoResponse
    {
        /// <summary>
        /// Identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Customer identifier
        /// </summary>
        [JsonProperty("customerId")]
        public int CustomerId { get; set; }

        /// <summary>
        /// Username
        /// </summary>
        [JsonProperty("username")]
        public string UserName { get; set; }

        /// <summary>
        /// First time of connection
        /// </summary>
        [JsonProperty("firstConnected")]
        public DateTime FirstConnected { get; set; }

        /// <summary>
        /// Last time of connection
        /// </summary>
        [JsonProperty("lastConnected")]
        public DateTime LastConnected { get; set; }

        /// <summary>
        /// Serial number of reader
        /// </summary>
        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Reader model
        /// </summary>
        [JsonProperty("readerModel")]
        public string ReaderModel { get; set; }

        /// <summary>
        /// Current location identifier
        /// </summary>
        [JsonProperty("locationKey")]
        public string LocationKey { get; set; }

        /// <summary>
        /// Firmware
        /// </summary>
        [JsonProperty("firmware")]
        public string Firmware { get; set; }
    }
}
