namespace JaltaLio.Mobile.Application.Core.Models.Settings
{
    /// <summary>
    /// Represents UHF reader settings.
    /// </summary>
    public class ReaderSettings
    {
        /// <summary>
        /// Gets or sets the reconnect timeout.
        /// </summary>
        /// <value>The reconnect timeout.</value>
        public int ReconnectTimeout { get; set; }

        /// <summary>
        /// Gets or sets the write power.
        /// </summary>
        /// <value>The write power.</value>
        public int WritePower { get; set; }

        /// <summary>
        /// Gets or sets the minimum power.
        /// </summary>
        /// <value>The minimum power.</value>
        public int MinimumPower { get; set; }

        /// <summary>
        /// Gets or sets the maximum power.
        /// </summary>
        /// <value>The maximum power.</value>
        public int MaximumPower { get; set; }
    }
}
