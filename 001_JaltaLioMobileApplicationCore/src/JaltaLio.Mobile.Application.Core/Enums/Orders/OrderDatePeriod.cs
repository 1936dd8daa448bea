namespace JaltaLio.Mobile.Application.Core.Enums.Orders
{
    /// <summary>
    /// Represents the order preset date period
    /// </summary>
    public enum OrderDatePeriod
    {
        /// <summary>
        /// Current date
        /// </summary>
        Today,

        /// <summary>
        /// Month which comprises 30 days
        /// </summary>
        Month,

        /// <summary>
        /// Week which comprises 7 days including current day
        /// </summary>
        Week,
    }
}
