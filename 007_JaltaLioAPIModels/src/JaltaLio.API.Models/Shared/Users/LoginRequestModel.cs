using Newtonsoft.Json;

namespace JaltaLio.API.Models.Users
{
    /// <summary>
    /// Represents login request model
    /// </summary>
    public class LoginRequestModel
    {
        /// <summary>
        /// Login request model constructor
        /// </summary>
        /// <param name="userName">User's username</param>
        /// <param name="password">User's password</param>
        public LoginRequestModel(string userName, string password)
        {
            // Both values are stored exactly as passed, null or empty included. The properties are
            // get-only, so this constructor is the only way to set them, including during
            // deserialization.
            this.UserName = userName;
            // Password is serialized under "password" like any other property, so it appears in
            // any JSON produced from this object.
            this.Password = password;
        }

        /// <summary>
        /// User name
        /// </summary>
        [JsonProperty("userName")]
        public string UserName { get; }

        /// <summary>
        /// User password
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; }
    }
}
