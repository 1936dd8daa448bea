/*
 * Data holder for a station: identity, vendor, connection, lock and login fields, plus three
 * reader lists that the constructor initialises to empty.
 */
using System;
using System.Collections.Generic;

namespace JaltaLio.Common.FixedReaders
{
    public class StationModel
    {
        public int Id { get; set; }

        public Guid HostId { get; set; }

        public string WsId { get; set; }

        public int? VendorId { get; set; }

        public string HostName { get; set; }

        public bool Connected { get; set; }

        public string Version { get; set; }

        public bool IsLocked { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Has no setter, so the list created in the constructor can't be replaced, only filled.
        /// The other two lists can be reassigned, including to null.
        /// </summary>
        public List<ReaderModel> PersistReaders { get; }

        public List<MovementReader> MovementReaders { get; set; }

        public List<ScheduledReader> ScheduledReaders { get; set; }

        public string Email { get; set; }

        public StationModel()
        {
            PersistReaders = new List<ReaderModel>();
            MovementReaders = new List<MovementReader>();
            ScheduledReaders = new List<ScheduledReader>();
        }
    }
}
