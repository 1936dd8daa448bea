/*
 * Inventory tag row; Table pins the name that raw SQL and migrations use.
 */
using JaltaLio.Constant.Enums.Inventories;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace JaltaLio.Mobile.LocalDb.EF.Models
{
    [Table("InventoryTagEntity")]
    public class InventoryTagEntity : Entity
    {
        public string Key { get; set; }

        public long SerialNumber { get; set; }

        public DateTime ModifiedDate { get; set; }

        public TagInventoryMode Status { get; set; }
    }
}
