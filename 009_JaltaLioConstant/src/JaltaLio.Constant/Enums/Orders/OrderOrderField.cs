namespace JaltaLio.Constant.Enums.Orders
{
    public enum OrderOrderField
    {
        OrderName,
        CreateDate,
        Origin,
        Items,
        Destination,
        Status,
        Id
    }
}
