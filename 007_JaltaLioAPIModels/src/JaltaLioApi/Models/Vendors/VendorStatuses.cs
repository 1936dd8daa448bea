/*
 * Vendor statuses as short values; 0 matches no named member.
 */
namespace JaltaLio.API.Models.Vendors
{
    public enum VendorStatuses : short
    {
        New = 1,
        Engaged = 2,
        Invoiced = 3,
        Active = 4,
        Dead = 5,
        Trial = 6
    }
}
