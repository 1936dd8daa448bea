/*
 * Product fields that can be chosen as a sort key, numbered 0 to 4.
 */
namespace JaltaLio.Constant.Enums.Products
{
    public enum ProductOrderField
    {
        Id,
        UpdateDate,
        Title,
        Quantity,
        Sku
    }
}
