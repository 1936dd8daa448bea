/*
 * Order kinds are numbered from 1, so a default zero value names none of them.
 */
namespace JaltaLio.Constant.Enums
{
    public enum OrderType
    {
        Purchase = 1,
        Sale = 2,
        Transfer = 3
    }
}
