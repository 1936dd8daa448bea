/*
 * Print layout fields that can be chosen as a sort key, numbered 0 to 6.
 */
namespace JaltaLio.Constant.Enums.PrintLayout
{
    public enum PrintLayoutOrderField
    {
        Id,
        Name,
        Sku,
        Type,
        Price,
        Height,
        Width
    }
}
