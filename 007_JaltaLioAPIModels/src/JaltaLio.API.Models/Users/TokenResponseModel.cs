using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaltaLio.API.Models.Users
{
    /// <summary>
    /// Represents token response model
    /// </summary>
    public class TokenResponseModel
    {
        /// <summary>
        /// Access token
        /// </summary>
        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// Refresh token
        /// </summary>
        [JsonProperty("refreshToken")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Token Type
        /// </summary>
        [JsonProperty("tokenType")]
        public string TokenType { get; set; }

        /// <summary>
        /// User's vendors
        /// </summary>
        [JsonProperty("vendorIds")]
        public IEnumerable<int> VendorIds { get; set; } = Array.Empty<int>();

        /// <summary>
        /// User's locations
        /// </summary>
        [JsonProperty("locationKeys")]
        public IEnumerable<string> LocationKeys { get; set; } = Array.Empty<string>();

        /// <summary>
        /// Role
        /// </summary>
        [JsonProperty("role")]
        public string Role { get; set; }

        /// <summary>
        /// Access token expiring date
        /// </summary>
        [JsonProperty("expiredIn")]
        public DateTime ExpiredIn { get; set; }
    }
}
