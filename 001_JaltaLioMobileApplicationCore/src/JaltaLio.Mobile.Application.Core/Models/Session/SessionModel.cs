/*
 * A session record with its start and end times, vendor, a location given as a type string and an
 * id, a tag count and a one-time flag.
 */
using System;

namespace JaltaLio.Mobile.Application.Core.Models.Session
{
    public class SessionModel
    {
        public int Id { get; set; }

        public string Comment { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int VendorId { get; set; }

        public string LocationType { get; set; }

        public int LocationId { get; set; }

        public int TagsCount { get; set; }

        public bool OneTimeSession { get; set; }
    }
}
