/*
 * Sort direction; ASC is zero, so an unset value means ascending.
 */
namespace JaltaLio.Constant.Enums
{
    public enum OrderDirection
    {
        ASC = 0,
        DESC = 1,
    }
}
