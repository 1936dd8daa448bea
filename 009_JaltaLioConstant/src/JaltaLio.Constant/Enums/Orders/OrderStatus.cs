/*
 * Order lifecycle states stored as short, with explicit values that do not follow declaration
 * order, so the stored number, not the position, identifies each state.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums.Orders
{
    public enum OrderStatus : short
    {
        New = 10,
        Approved = 11,
        PartiallyReceived = 13,
        Committed = 14,
        /// <summary>
        /// Cancelled is 12, which puts it numerically between Approved and PartiallyReceived
        /// despite where it is declared.
        /// </summary>
        Cancelled = 12,
        Shipping = 18,

        [Description("Shipping QC")]
        ShippingQC = 30,

        [Description("Shipped/Receiving")]
        Shipped = 32,

        [Description("Receiving QC")]
        ReceivingQC = 33,

        Completed = 35,
        Pending = 40,
        InProgress = 41,
        Delivered = 42,
        Closed = 43,
        Received = 44,
        Pick = 45,
        PickComplete = 46,
        Scanned = 47,
        Labeled = 48,
        Receive = 49,
        ReceiveComplete = 50,
        /// <summary>
        /// All is 10000, far above every other status value.
        /// </summary>
        All = 10000
    }
}
