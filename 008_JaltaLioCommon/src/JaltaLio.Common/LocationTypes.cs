/*
 * Lists three location kinds; Dc is 0, Store 1, Supplier 2.
 */
namespace JaltaLio.Common
{
    public enum LocationTypes
    {
        Dc,
        Store,
        Supplier
    }
}
