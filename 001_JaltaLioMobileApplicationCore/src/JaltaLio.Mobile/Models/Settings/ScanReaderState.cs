/*
 * Immutable pairing of a reader session number and a scan mode number, with a fixed list of
 * defaults.
 */
using System.Collections.Generic;

namespace JaltaLio.Mobile.Application.Core.Models.Settings
{
    public sealed class ScanReaderSettings
    {
        public ScanReaderSettings(int selectedSession, int selectedScanMode)
        {
            SelectedSession = selectedSession;
            SelectedScanMode = selectedScanMode;
        }

        public int SelectedSession { get; }

        public int SelectedScanMode { get; }

        /// <summary>
        /// Yields two presets in order, session 1 with mode 2 and then session 3 with mode 0; each
        /// enumeration creates new instances.
        /// </summary>
        public static IEnumerable<ScanReaderSettings> GetDefaultScanSettings()
        {
            yield return new ScanReaderSettings(selectedSession: 1, selectedScanMode: 2);
            yield return new ScanReaderSettings(selectedSession: 3, selectedScanMode: 0);
        }
    }
}
