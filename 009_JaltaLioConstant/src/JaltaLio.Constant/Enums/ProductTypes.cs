/*
 * Product type codes stored as short, numbered 1 to 4.
 */
namespace JaltaLio.Constant.Enums
{
    public enum ProductTypes : short
    {
        eCommerceRF = 1,
        AssetRF = 2,
        WarehouseRF = 3,
        CustomRF = 4
    }
}
