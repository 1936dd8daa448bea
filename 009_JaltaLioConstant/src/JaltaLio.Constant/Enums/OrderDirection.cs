namespace JaltaLio.Constant.Enums
{
    public enum OrderDirection
    {
        Ascending = 0,
        Descending = 1,
    }
}
