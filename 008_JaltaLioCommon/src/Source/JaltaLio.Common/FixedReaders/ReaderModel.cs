/*
 * Plain data holder for a reader: host GUID, station and network identifiers, connection and
 * reading flags, hardware type, antenna hub setting, version, power source and model name.
 */
using System;

namespace JaltaLio.Common.FixedReaders
{
    public class ReaderModel
    {
        public Guid HostId { get; set; }

        public string StationId { get; set; }

        public string Ip { get; set; }

        public string WsId { get; set; }

        public string HostName { get; set; }

        public bool ReaderConnected { get; set; }

        public bool Reading { get; set; }

        public string Type { get; set; }

        public bool AntennaHubEnabled { get; set; }

        public string Version { get; set; }

        public string ActivePowerSource { get; set; }

        public string ModelName { get; set; }
    }
}
