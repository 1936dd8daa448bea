/*
 * Observable reader settings: power limits and output power as ints, session mode as an int rather
 * than SessionMode, firmware version, battery level and two flags. TagWriter reads OutputPower for
 * every write.
 */
using System.ComponentModel;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderConfiguration : INotifyPropertyChanged
    {
        int MaximumPower { get; set; }

        int MinimumPower { get; set; }

        int OutputPower { get; set; }

        int SessionMode { get; set; }

        string FirmwareVersion { get; set; }

        int BatteryLevel { get; set; }

        bool AutoReconnectEnabled { get; set; }

        bool IsTidReadable { get; set; }
    }
}
