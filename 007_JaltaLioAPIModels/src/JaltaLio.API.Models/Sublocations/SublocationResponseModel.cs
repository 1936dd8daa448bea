using Newtonsoft.Json;

namespace JaltaLio.API.Models.Sublocations
{
    /// <summary>
    /// Represents sublocation response model
    /// </summary>
    public class SublocationResponseModel
    {
        /// <summary>
        /// Sublocation identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Sublocation name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
