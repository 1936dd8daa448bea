/*
 * Session row declared with sqlite-net attributes, where only Name is indexed. It holds vendor,
 * location, timing and scan-mode data. ScanSubMode may be null, and tags are kept as one string
 * beside the item and tag counts.
 */
using JaltaLio.Mobile.LocalDb.EF.Models;
using SQLite;
using System;

namespace JaltaLio.Mobile.LocalDb.DBMigration.OldModels
{
    public class SessionEntity : Entity
    {
        [Indexed]
        public string Name { get; set; }

        public int VendorId { get; set; }



        public string LocationType { get; set; }
        public int LocationId { get; set; }

        public bool IsAuto { get; set; }

        public DateTime StarTime { get; set; }
        public DateTime EndTime { get; set; }

        public int ScanMode { get; set; }

        public int? ScanSubMode { get; set; }

        public String Tags { get; set; }
        public int ItemsCount { get; set; }
        public int TagsCount { get; set; }

    }
}
