/*
 * Location fields that can be chosen as a sort key, numbered 0 to 7.
 */
namespace JaltaLio.Constant.Enums.Locations
{
    public enum LocationOrderField
    {
        Id,
        Name,
        Country,
        State,
        City,
        Zip,
        Contact,
        Type
    }
}
