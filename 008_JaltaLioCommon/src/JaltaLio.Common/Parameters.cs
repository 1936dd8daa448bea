/*
 * Gathers string key names as constants; each value is its field name in camelCase.
 */
namespace JaltaLio.Common
{
    public class Parameters
    {
        public const string HostId = "hostId";
        public const string ReaderConnected = "readerConnected";
        public const string AntennaHubEnabled = "antennaHubEnabled";
        public const string HostName = "hostName";
        public const string ReaderType = "readerType";
        public const string Version = "version";
        public const string ActivePowerSource = "activePowerSource";

    }
}
