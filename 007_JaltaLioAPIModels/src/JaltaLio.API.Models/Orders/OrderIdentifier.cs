using Newtonsoft.Json;

namespace JaltaLio.API.Models.Orders
{
    /// <summary>
    /// Represents order identifier
    /// </summary>
    public class OrderIdentifier
    {
        /// <summary>
        /// Order name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Order identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
