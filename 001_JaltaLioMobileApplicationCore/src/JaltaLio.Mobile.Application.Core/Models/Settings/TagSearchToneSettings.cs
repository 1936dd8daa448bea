namespace JaltaLio.Mobile.Application.Core.Models.Settings
{
    /// <summary>
    /// Tone generation settings for tag search mode.
    /// </summary>
    public class TagSearchToneSettings
    {
        /// <summary>
        /// Gets or sets tone lower boundary frequency in Hertz.
        /// </summary>
        /// <value>The minimum tone frequency.</value>
        public int MinToneFrequency { get; set; }

        /// <summary>
        /// Gets or sets tone upper boundary frequency in Hertz.
        /// </summary>
        /// <value>The maximum tone frequency.</value>
        public int MaxToneFrequency { get; set; }
    }
}
