/*
 * Per-tag inventory states stored as short, with None as the zero default.
 */
namespace JaltaLio.Constant.Enums.Inventories
{
    public enum TagInventoryMode : short
    {
        None,
        Verified,
        Absent,
        Archived,
        Hidden,
        InStock,
        Sold,
        Damaged,
        CheckOut
    }
}
