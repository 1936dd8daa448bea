/*
 * A product's tag count in inventory; InventoryCount multiplies it, so 4 tags at 3 items each give
 * 12.
 */
namespace JaltaLio.Mobile.Application.Core.Models.Products
{
    public class InventoryProduct
    {
        public string Key { get; set; }

        public int Tags { get; set; }

        public int InventoryCount => ItemsPerTag * Tags;

        public int ItemsPerTag { get; set; } = 1;
    }
}
