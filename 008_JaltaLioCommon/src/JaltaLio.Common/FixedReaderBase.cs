/*
 * Carries a fixed reader's connection, hardware and status details as plain settable properties
 * with no logic; unlike MovementReader and ScheduledReader, its WorkMode can be set.
 */
using System;

namespace JaltaLio.Common
{
    public class FixedReaderBase : IFixedReader
    {
        public int? Id { get; set; }
        public string Ip { get; set; }
        public int StationId { get; set; }

        public bool ReaderConnected { get; set; }
        public FixedReaderHardwareType? Type { get; set; }
        public FixedReaderWorkMode WorkMode { get; set; }
        public bool AntennaHubEnabled { get; set; }

        public string ActivePowerSource { get; set; }
        public string WsId { get; set; }
        public string ModelName { get; set; }
        public string ReaderName { get; set; }
    }
}
