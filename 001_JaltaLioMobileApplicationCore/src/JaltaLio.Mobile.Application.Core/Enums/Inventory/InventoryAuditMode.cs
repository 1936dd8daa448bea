/*
 * Stages of an inventory audit with fixed values 0 to 3; Complete carries the Obsolete attribute.
 */
using System;

namespace JaltaLio.Mobile.Application.Core.Enums.Inventory
{
    /// <summary>
    /// Mode InventoryAudit
    /// </summary>
    public enum InventoryAuditMode
    {
        Init = 0,
        Execution = 1,

        [Obsolete]
        Complete = 2,
        Error = 3,
    }
}
