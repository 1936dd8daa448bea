using System.ComponentModel;

namespace JaltaLio.Constant.Enums.Inventories
{
    public enum InventoryStatus
    {
        [Description("New")]
        New,

        [Description("Completed")]
        Completed,

        [Description("In Progress")]
        InProgress,

        [Description("Error")]
        Error
    }
}
