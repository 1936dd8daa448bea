using JaltaLio.Mobile.Reader.Enums;

namespace JaltaLio.Mobile.Reader.Models
{
    /// <summary>
    /// ToReaderInfo never sets FirmwareVersion, so it stays null until assigned.
    /// </summary>
    public class ReaderInfo
    {
        /// <summary>Unique id of the reader</summary>
        public string Id { get; set; }
        /// <summary>Name of the reader, eg 1128-34593465</summary>
        public string Name { get; set; }
        /// <summary>Model of the reader</summary>
        public ReaderType ReaderType { get; set; }
        /// <summary>Displayed name on the Reader Selection screen</summary>
        public string DisplayId { get; set; }
        /// <summary>Current reader FirmwareVersion</summary>
        public string FirmwareVersion { get; set; }
    }
}
