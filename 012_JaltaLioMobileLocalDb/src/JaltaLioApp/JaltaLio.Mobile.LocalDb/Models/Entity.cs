/*
 * Base for mapped rows; Id is the key InventoryTagDbContext configures.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;


namespace JaltaLio.Mobile.LocalDb.EF.Models
{
    public abstract class Entity
    {
        public int Id { get; set; }
    }
}
