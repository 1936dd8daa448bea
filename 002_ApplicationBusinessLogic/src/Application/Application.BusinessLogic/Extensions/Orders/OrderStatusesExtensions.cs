/*
 * Maps an order status to a translation key constant; the key for Shipped depends on whether the
 * order is placed for shipping or for receiving.
 */
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using System;

namespace JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders
{
    public static class OrderStatusesExtensions
    {
        public static string GetTranslationKey(this OrderStatus orderStatus, OrderPlacementType orderPlacementType)
        {
            switch (orderStatus)
            {
                case OrderStatus.New:
                    return TranslationConstants.csStatusNew;
                case OrderStatus.Approved:
                    return TranslationConstants.csStatusApproved;
                case OrderStatus.ShippingQC:
                    return TranslationConstants.csStatusShippingQC;
                case OrderStatus.Shipped:
                    // Shipped is the only case that reads orderPlacementType: Shipping gives the
                    // shipped key, and any other placement gives the receiving key.
                    return orderPlacementType == OrderPlacementType.Shipping ? TranslationConstants.csStatusShipped : TranslationConstants.csReceiving;
                case OrderStatus.ReceivingQC:
                    return TranslationConstants.csStatusReceivingQC;
                case OrderStatus.Completed:
                    return TranslationConstants.csStatusCompleted;
                case OrderStatus.Cancelled:
                    return TranslationConstants.csStatusCancelled;
            }

            // Any status without a case, including an undefined enum value, ends here and throws
            // instead of returning a key.
            throw new NotImplementedException($"Status:{orderStatus} doesnt have translation");
        }
    }
}
