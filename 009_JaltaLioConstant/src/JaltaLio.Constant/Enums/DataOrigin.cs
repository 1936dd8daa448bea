/*
 * Sources of a record, stored as short with the codes 10, 20 and 30.
 */
namespace JaltaLio.Constant.Enums
{
    public enum DataOrigin : short
    {
        Web = 10,
        Api = 20,
        Scangrid = 30,
    }
}
