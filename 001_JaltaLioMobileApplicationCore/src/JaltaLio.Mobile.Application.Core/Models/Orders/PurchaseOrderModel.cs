/*
 * A purchase order that adds a destination location type and id to the order base.
 */
using JaltaLio.Constant.Enums;

namespace JaltaLio.Mobile.Application.Core.Models.Orders
{
    public class PurchaseOrderModel : OrderModel
    {
        public LocationTypes DestinationLocationType { get; set; }

        public int DestinationLocationId { get; set; }
    }
}
