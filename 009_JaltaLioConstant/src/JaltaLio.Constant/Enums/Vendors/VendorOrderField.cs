/*
 * Vendor sort keys; Name is 0, so it is the default field.
 */
namespace JaltaLio.Constant.Enums.Vendors
{
    public enum VendorOrderField
    {
        Name,
        Id,
        Abbreviation
    }
}
