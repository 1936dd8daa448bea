using System.ComponentModel;

namespace JaltaLio.Constant.Enums.Orders
{
    public enum OrderStatus : short
    {
        Draft = 10,
        Cancelled = 12,
        Shipping = 18,

        [Description("Shipping QC")]
        ShippingQC = 30,

        [Description("Shipped/Receiving")]
        ShippedReceiving = 32,

        [Description("Receiving QC")]
        ReceivingQC = 33,

        Completed = 35,
        All = 10000
    }
}
