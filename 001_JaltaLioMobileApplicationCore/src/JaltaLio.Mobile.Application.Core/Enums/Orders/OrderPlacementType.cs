namespace JaltaLio.Mobile.Application.Core.Enums.Orders
{
    /// <summary>
    /// The Placement Type for sales orders or transfer orders.
    /// </summary>
    public enum OrderPlacementType
    {
        /// <summary>
        /// No Special Placement Type.
        /// </summary>
        None,

        /// <summary>
        /// Occurs when shipping orders.
        /// </summary>
        Shipping,

        /// <summary>
        /// Occurs when receiving orders.
        /// </summary>
        Receiving
    }
}
