/*
 * Product row laid out with sqlite-net attributes. Indexed marks searchable columns, MaxLength
 * caps the text lengths, and ItemsPerTag starts at 1 on new instances. Id comes from Entity.
 */
using JaltaLio.Mobile.LocalDb.EF.Models;
using System;
using SQLite;

namespace JaltaLio.Mobile.LocalDb.DBMigration.OldModels
{
    public class ProductDb : Entity
    {


        [Indexed] public int IdServ { get; set; }

        [Indexed]
        [MaxLength(50)]
        public string Category { get; set; }

        [Indexed]
        [MaxLength(250)]
        public string Name { get; set; }


        [Indexed]
        [MaxLength(13)]
        public string Key { get; set; }

        [Indexed]
        [MaxLength(100)]
        public string Sku { get; set; }

        [MaxLength(200)]
        public string Properties { get; set; }
        public int ItemsPerTag { get; set; } = 1;
        public DateTime UpdateDate { get; set; }




    }
}
