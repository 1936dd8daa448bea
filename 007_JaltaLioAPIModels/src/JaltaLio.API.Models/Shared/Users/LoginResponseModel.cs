using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Users
{

    /// <summary>
    /// Represents login response model
    /// </summary>
    public class LoginResponseModel : TokenResponseModel
    {
        /// <summary>
        /// Session identifier
        /// </summary>
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        /// <summary>
        /// Vendor list response model
        /// </summary>
        [JsonProperty("vendors")]
        public IReadOnlyList<VendorResponseModel> Vendors { get; set; } = new List<VendorResponseModel>();
    }
}
