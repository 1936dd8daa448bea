namespace JaltaLio.Mobile.Application.Core.Enums
{
    /// <summary>
    /// Values are implicit from 0 in declaration order. Append new keys after Model so the numbers
    /// of existing keys do not shift.
    /// </summary>
    public enum ParamKey
    {
        /// <summary>
        /// The product
        /// </summary>
        Product,
        /// <summary>
        /// The parameter
        /// </summary>
        Param,
        /// <summary>
        /// The current vendor identifier
        /// </summary>
        Id,
        /// <summary>
        /// The current session identifier for the vendor
        /// </summary>
        SessionId,
        /// <summary>
        /// The type of order placement
        /// </summary>
        OrderPlacementType,
        /// <summary>
        /// The work with order
        /// </summary>
        Order,
        /// <summary>
        /// The source route to write tags
        /// </summary>
        SourceRoute,
        /// <summary>
        /// The target route to write tags
        /// </summary>
        TargetRoute,
        /// <summary>
        /// The command type on the route to write tags
        /// </summary>
        Command,
        /// <summary>
        /// The reload inventory flag.
        /// </summary>
        ReloadInventory,
        /// <summary>
        /// Model has no description of its own. Check its users before relying on a meaning.
        /// </summary>
        Model
    }
}
