/*
 * Response carrying whether auto-update is enabled and a version string.
 */
using System;

namespace JaltaLio.Common.Models.Printing
{
    public class PrintStationSettingsResponse
    {
        public bool AutoUpdateEnabled { get; set; }

        public string Version { get; set; }
    }
}
