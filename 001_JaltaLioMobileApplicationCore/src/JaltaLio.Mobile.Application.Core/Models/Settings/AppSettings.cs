using JaltaLio.Mobile.Application.Core.Enums;

namespace JaltaLio.Mobile.Application.Core.Models.Settings
{
    /// <summary>
    /// Represents the application settings model
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Gets or sets the base URL.
        /// </summary>
        /// <value>The base URL.</value>
        public string BaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the identity address.
        /// </summary>
        /// <value>The identity address.</value>
        public string IdentityAddress { get; set; }

        /// <summary>
        /// Gets or sets the portal address.
        /// </summary>
        /// <value>The portal address.</value>
        public string PortalAddress { get; set; }

        /// <summary>
        /// Gets or sets the tag loader settings for Tags items
        /// </summary>
        /// <value>The tag loader.</value>
        public TagsLoaderSettings TagsLoader { get; set; }

        /// <summary>
        /// Gets or sets the settings for UHF reader.
        /// </summary>
        /// <value>The reader settings.</value>
        public ReaderSettings Reader { get; set; }

        /// <summary>
        /// Gets or sets the settings for Product items
        /// </summary>
        /// <value>The product loader.</value>
        public ProductLoaderSettings ProductLoader { get; set; }

        /// <summary>
        /// Gets or sets the tag search tone settings.
        /// </summary>
        /// <value>The tag search tone settings.</value>
        public TagSearchToneSettings TagSearchTone { get; set; }

        /// <summary>
        /// These strings have no defaults and are null unless assigned.
        /// </summary>
        public string SeqServerAddress { get; set; }
        public string AppCenterSecrets { get; set; }

        public bool ShortApplicationVersion { get; set; }

        /// <summary>
        /// An unset profile reads as Local, which is value 0.
        /// </summary>
        public enApplicationProfile ApplicationProfile { get; set; }

        /// <summary>Initializes a new instance of the <see cref="AppSettings"/> class.</summary>
        public AppSettings()
        {
        }
    }
}
