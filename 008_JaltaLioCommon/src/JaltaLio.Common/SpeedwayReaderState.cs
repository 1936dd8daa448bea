/*
 * Holds a reader's host id, IP address and antenna hub flag.
 */
using System;

namespace JaltaLio.Common
{
    public class SpeedwayReaderState
    {
        public Guid HostId { get; set; }
        public string Ip { get; set; }
        public bool AntennaHubEnabled { get; set; }
    }
}
