using Newtonsoft.Json;

namespace JaltaLio.API.Models.Tags
{
    /// <summary>
    /// Represents tag request model
    /// </summary>
    public class TagRequestModel
    {
        /// <summary>
        /// Tag identifier
        /// </summary>
        [JsonProperty("tag")]
        public string Tag { get; set; }
    }
}
