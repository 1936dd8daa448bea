using System;

namespace JaltaLio.Mobile.Reader.Services
{
    /// <summary>
    /// Maps a transponder RSSI (dBm) to a signal strength in percent: -80 dBm or weaker (or none) is 0, -30 dBm or stronger is 100.
    /// </summary>
    internal class SignalNormalize
    {
        private const int WeakestRssi = -80;
        private const int StrongestRssi = -30;

        public int Normalize(int? rssi)
        {
            if (rssi == null)
            {
                return 0;
            }

            int percent = (rssi.Value - WeakestRssi) * 100 / (StrongestRssi - WeakestRssi);

            return Math.Clamp(percent, 0, 100);
        }
    }
}
