/*
 * Two inventory display modes, SKU and EPC (values 0 and 1), each with a Description display name.
 */
namespace JaltaLio.Constant.Enums.Inventories
{
    public enum InventoryView
    {
        [System.ComponentModel.Description("Sku View")]
        SkuView,

        [System.ComponentModel.Description("Epc View")]
        EpcView
    }
}
