/*
 * Holds a movement reader's settings as plain properties: connection and status, radio tuning, two
 * location-and-scan groups A and B, and a work mode fixed to Movement.
 */
using System;

namespace JaltaLio.Common
{
    public class MovementReader : IFixedReader
    {
        public int? Id { get; set; }
        public int StationId { get; set; }
        public string Ip { get; set; }

        /// <summary>
        /// Groups A and B each pair a location type string with an optional id and scan type;
        /// nothing here links the groups.
        /// </summary>
        public string LocationTypeA { get; set; }
        public int? LocationIdA { get; set; }
        public short? ScanTypeA { get; set; }
        public bool ReaderConnected { get; set; }
        public string Version { get; set; }
        public string LocationTypeB { get; set; }
        public int? LocationIdB { get; set; }
        public short? ScanTypeB { get; set; }
        public bool IsLocked { get; set; }
        public bool Enabled { get; set; }
        public FixedReaderHardwareType? Type { get; set; }
        /// <summary>
        /// Getter only, so every instance reports Movement and no code can assign WorkMode.
        /// </summary>
        public FixedReaderWorkMode WorkMode { get { return FixedReaderWorkMode.Movement; } }

        public double Power { get; set; }
        public int TagPopulation { get; set; }

        public string DirectionalMode { get; set; }
        public string FieldOfView { get; set; }
        public short ReaderMode { get; set; }
        public short SearchMode { get; set; }
        public bool SendOnlyNewTags { get; set; }
        public string ReaderName { get; set; }
        /// <summary>
        /// Both intervals are ushort, limited to 0 through 65535.
        /// </summary>
        public ushort TagAgeInterval { get; set; }
        public ushort TagUpdateInterval { get; set; }
    }
}
