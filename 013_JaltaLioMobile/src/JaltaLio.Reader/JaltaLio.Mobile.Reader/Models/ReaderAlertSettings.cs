/*
 * Buzzer and vibrate on/off flags for reader alerts.
 */
namespace JaltaLio.Mobile.Reader.Models
{
    public class ReaderAlertSettings
    {
        public bool IsVibrateEnabled { get; set; }

        public bool IsBuzzerEnabled { get; set; }
    }
}
