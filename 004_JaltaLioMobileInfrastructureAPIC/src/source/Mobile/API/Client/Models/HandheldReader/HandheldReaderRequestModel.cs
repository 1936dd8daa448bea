namespace JaltaLio.Mobile.Infrastructure.API.Client.Models.HandheldReader
{
    /// <summary>
    /// Describes a handheld reader for a customer. Unlike the other request models it does not
    /// derive from BaseRequestModel, so it carries no session ids.
    /// </summary>
    public class HandheldReaderRequestModel
    {
        public int CustomerId { get; set; }

        /// <summary>
        /// A unique id easily identify the device
        /// </summary>
        public string SerialNumber { get; set; }

        public string ReaderModel { get; set; }

        /// <summary>
        /// Location key/tag
        /// </summary>
        public string LocationKey { get; set; }

        /// <summary>
        /// Firmware info
        /// </summary>
        public string Firmware { get; set; }
    }
}
