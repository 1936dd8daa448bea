namespace JaltaLio.Mobile.Application.Core.Models.Settings
{
    /// <summary>
    /// Tag loader settings class
    /// </summary>
    public class TagsLoaderSettings
    {
        /// <summary>
        /// Gets or sets the chunk size.
        /// </summary>
        /// <value>The chunk size.</value>
        public int ChunkSize { get; set; }

        /// <summary>
        /// Gets or sets the retries number.
        /// </summary>
        /// <value>The retries count.</value>
        public int RetriesNumber { get; set; }

        /// <summary>
        /// Gets or sets the retry delay seconds.
        /// </summary>
        /// <value>The retry delay seconds.</value>
        public int RetryDelaySeconds { get; set; }
    }
}
