/*
 * Product states stored as short; Unknown is zero, the default value.
 */
namespace JaltaLio.Constant.Enums.Products
{
    public enum ProductStatus : short
    {
        Unknown = 0,
        Draft = 1,
        Active = 2,
        Archive = 3
    }
}
