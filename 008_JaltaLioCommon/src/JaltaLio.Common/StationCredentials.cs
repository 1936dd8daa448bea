using System;

namespace JaltaLio.Common
{
    /// <summary>
    /// Represents credentials a user would need to log into a fixed reader
    /// </summary>
    public class StationCredentials
    {
        /// <summary>
        /// Gets or Sets the hostId of the machine linked to the fixed reader 
        /// </summary>
        public Guid HostId { get; set; }
        /// <summary>
        /// Gets or Sets the login
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// Gets or Sets the password
        /// </summary>
        public string Password { get; set; }
    }
}
