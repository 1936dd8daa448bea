/*
 * Async reader settings access: setup after connect, and battery level with a forceUpdate flag
 * defaulting to false. It also returns power, alert and sleep settings as model objects and the
 * firmware version, and updates auto reconnect, buzzer and vibrate, singly or with buzzer and
 * vibrate together.
 */
using System.Threading.Tasks;
using JaltaLio.Mobile.Reader.Models;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderSettingsManager
    {
        Task InitSettingsAfterConnectAsync();

        Task<int> GetBatteryLevel(bool forceUpdate = false);

        Task<ReaderPowerSettings> GetPowerSettings();

        Task<ReaderAlertSettings> GetAlertSettings();

        Task<ReaderSleepSettings> GetSleepSettings();

        Task UpdateIsAutoReconnect(bool isEnabled);

        Task UpdateIsBuzzer(bool isEnabled);

        Task UpdateIsVibrate(bool isEnabled);

        Task UpdateBuzzerAndVibrate(bool isBuzzerEnabled, bool isVibrateEnabled);

        Task<string> GetFirmwareVersion();

        Task FindActiveReaderAsync();
    }
}
