/*
 * Order fields that can be chosen as a sort key, numbered 0 to 6 in declaration order.
 */
namespace JaltaLio.Constant.Enums.Orders
{
    public enum OrderOrderField
    {
        OrderName,
        CreatedDate,
        Origin,
        Items,
        Destination,
        Status,
        Id
    }
}
