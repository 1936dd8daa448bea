/*
 * Picks the data template for an order list item from its order type and status. Xamarin.Forms
 * calls OnSelectTemplate for each bound item. Transfer orders split across three templates by
 * comparing the status with Shipping and Shipped, and sales orders split across two at Shipping.
 * Purchase orders always get one template. Items that are not IOrderViewModel, or that have
 * another order type, fall back to NotSupportedTemplate.
 */
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public class OrderDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OrderTransferNewApprovedTemplate { get; set; }
        public DataTemplate OrderTransferShippingQCShippedTemplate { get; set; }
        public DataTemplate OrderTransferReceivingQCCompletedTemplate { get; set; }
        public DataTemplate OrderSalesNewApprovedTemplate { get; set; }
        public DataTemplate OrderSalesShippingQCShippedTemplate { get; set; }
        public DataTemplate OrderPurchaseTemplate { get; set; }
        public DataTemplate NotSupportedTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is IOrderViewModel order)
            {
                switch (order.OrderType)
                {
                    case OrderType.Transfer:
                        // The comparison relies on the declared order of the OrderStatus values,
                        // so any status ordered before Shipping selects this template.
                        if (order.Status.Status < OrderStatus.Shipping)
                            return OrderTransferNewApprovedTemplate;

                        // Reached only at Shipping or later, so this covers Shipping up to, but
                        // not including, Shipped.
                        if (order.Status.Status < OrderStatus.Shipped)
                            return OrderTransferShippingQCShippedTemplate;

                        // Shipped and every status ordered after it.
                        return OrderTransferReceivingQCCompletedTemplate;
                    case OrderType.Sale:
                        if (order.Status.Status < OrderStatus.Shipping)
                            return OrderSalesNewApprovedTemplate;

                        return OrderSalesShippingQCShippedTemplate;
                    case OrderType.Purchase:
                        return OrderPurchaseTemplate;
                }
            }

            // Also reached when the order type matches no case, because the switch has no default.
            return NotSupportedTemplate;
        }
    }
}
