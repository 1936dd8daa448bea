/*
 * Inventory processing states with the implicit values 0 to 4, whose Description text gives their
 * display names.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums.Inventories
{
    public enum InventoryStatus
    {
        [Description("New")]
        New,

        /// <summary>
        /// The display text differs from the member names: Ready shows as "Completed" and
        /// Preparation as "In Progress".
        /// </summary>
        [Description("Completed")]
        Ready,

        [Description("In Progress")]
        Preparation,

        [Description("Preparation Update")]
        PreparationUpdate,

        [Description("Error")]
        Error
    }
}
