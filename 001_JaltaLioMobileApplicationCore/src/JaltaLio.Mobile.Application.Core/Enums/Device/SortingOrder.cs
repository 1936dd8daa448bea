namespace JaltaLio.Mobile.Application.Core.Enums
{
    /// <summary>
    /// Sorting order
    /// </summary>
    public enum SortingOrder
    {
        /// <summary>
        /// Sort from A to Z
        /// </summary>
        Ascending,

        /// <summary>
        /// Sort from Z to A
        /// </summary>
        Descending
    }
}
