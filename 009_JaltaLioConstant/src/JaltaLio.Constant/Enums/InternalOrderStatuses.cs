/*
 * Shipment progress stages for an order, stored as short with values 1 to 5, each with display
 * text in a Description attribute.
 */
using System.ComponentModel;

namespace JaltaLio.Constant.Enums
{
    public enum InternalOrderStatuses : short
    {
        [Description("Order Submitted")]
        OrderSubmitted = 1,
        [Description("In Transit")]
        InTransit = 2,
        [Description("Out of delivery")]
        OutOfDelivery = 3,
        [Description("Delivered")]
        Delivered = 4,
        [Description("Exception")]
        Exception = 5
    }
}
