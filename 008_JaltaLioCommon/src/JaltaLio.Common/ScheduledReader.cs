/*
 * Holds a scheduled reader's connection, location, radio and timing settings as plain properties,
 * with the work mode fixed to Scheduled.
 */
using System;

namespace JaltaLio.Common
{
    public class ScheduledReader : IFixedReader
    {
        public int? Id { get; set; }
        public string Ip { get; set; }
        public int StationId { get; set; }
        /// <summary>
        /// The location is stored as a type string and an optional id, not as a LocationIdentifier.
        /// </summary>
        public string LocationType { get; set; }
        public int? LocationId { get; set; }
        public bool ReaderConnected { get; set; }

        public bool Enabled { get; set; }
        public bool AntennaHubEnabled { get; set; }
        public bool IsLocked { get; set; }
        public bool HasAntennaHub { get; set; }
        public FixedReaderHardwareType? Type { get; set; }
        /// <summary>
        /// Getter only, so every instance reports Scheduled and WorkMode cannot be assigned.
        /// </summary>
        public FixedReaderWorkMode WorkMode { get { return FixedReaderWorkMode.Scheduled; } }

        public double Power { get; set; }
        /// <summary>
        /// RuntimeSeconds and ScheduleMinutes are 16-bit signed, so each stays at or below 32767.
        /// </summary>
        public Int16 RuntimeSeconds { get; set; }
        public Int16 ScheduleMinutes { get; set; }
        public byte Session { get; set; }
        public bool SendOnlyNewTags { get; set; }
        public short ScanType { get; set; }
        public short ReaderMode { get; set; }
        public short SearchMode { get; set; }
        public double RxSensitivity { get; set; }
        public ushort TagPopulationEstimate { get; set; }
        public string ReaderName { get; set; }
    }
}
