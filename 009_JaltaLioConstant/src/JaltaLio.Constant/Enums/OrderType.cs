namespace JaltaLio.Constant.Enums
{
    public enum OrderType
    {
        Purchase = 1,
        Sales = 2,
        Transfer = 3
    }
}
