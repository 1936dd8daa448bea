using System;

namespace JaltaLio.Mobile.Application.Core.Models.Reader
{
    /// <summary>
    /// Plain data with public setters. Nothing here rejects a BatteryLevel outside 0 to 100 or an
    /// empty Id.
    /// </summary>
    public class ReaderInfoProperties
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ReaderType { get; set; }

        public string DisplayId { get; set; }

        public string FirmwareVersion { get; set; }

        public DateTime LastUsedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the battery level in percent.
        /// </summary>
        /// <value>The battery level.</value>
        public int BatteryLevel { get; set; }

        public bool AutoReconnectEnabled { get; set; }
    }
}
