/*
 * Pairs a MacAddress string with the auto reconnect flag as sleep settings.
 */
namespace JaltaLio.Mobile.Reader.Models
{
    public class ReaderSleepSettings
    {
        public string MacAddress { get; set; }

        public bool IsAutoReconnectEnabled { get; set; }
    }
}
