/*
 * Vendor states stored as short, numbered from 1 (New) to 6 (Trial).
 */
namespace JaltaLio.Constant.Enums
{
    public enum VendorStatuses : short
    {
        New = 1,
        Engaged,
        Invoiced,
        Customer,
        Dead,
        Trial,
    }
}
