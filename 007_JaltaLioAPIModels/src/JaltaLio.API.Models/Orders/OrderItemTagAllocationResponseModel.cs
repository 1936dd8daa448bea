using Newtonsoft.Json;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents the model of expected for item allocation
    /// </summary>
    public class OrderItemTagAllocationResponseModel
    {
        /// <summary>
        /// The serial number of tag
        /// </summary>
        [JsonProperty("tagSerialNumber")]
        public long TagSerialNumber { get; set; }

        /// <summary>
        /// Indicates whether the origin have a tag
        /// </summary>
        [JsonProperty("originVerified")]
        public bool OriginVerified { get; set; }

        /// <summary>
        /// Indicates whether the destination have a tag
        /// </summary>
        [JsonProperty("destinationVerified")]
        public bool DestinationVerified { get; set; }
    }
}
