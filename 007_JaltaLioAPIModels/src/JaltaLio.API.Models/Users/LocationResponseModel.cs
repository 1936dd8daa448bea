using Newtonsoft.Json;

namespace JaltaLio.API.Models.Users
{
    /// <summary>
    /// Represents location response model
    /// </summary>
    public class LocationResponseModel
    {
        /// <summary>
        /// Location identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Location name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Location type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
