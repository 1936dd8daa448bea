namespace JaltaLio.Mobile.Application.Core.Enums.Orders
{
    /// <summary>
    /// The order filter option type
    /// </summary>
    public enum OrderFilterOption
    {
        /// <summary>
        /// The filter per order type
        /// </summary>
        OrderType,

        /// <summary>
        /// The filter per order date
        /// </summary>
        OrderDatePeriod,
    }
}
