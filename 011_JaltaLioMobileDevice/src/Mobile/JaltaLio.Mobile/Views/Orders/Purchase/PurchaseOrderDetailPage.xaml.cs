/*
 * Subclasses OrdersCreatePage without adding any members, so this page's behavior comes wholly
 * from that base class.
 */
using JaltaLio.Mobile.Device.Views.Orders.Common;

namespace JaltaLio.Mobile.Device.Views.Orders.Purchase
{
    public class PurchaseOrderDetailPage : OrdersCreatePage
    {
        public PurchaseOrderDetailPage() : base()
        {

        }
    }
}
