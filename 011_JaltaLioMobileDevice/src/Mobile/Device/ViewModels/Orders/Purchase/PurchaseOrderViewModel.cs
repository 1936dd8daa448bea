/*
 * Builds the card for a purchase order. It is always created in receiving placement, and the
 * destination is shown under the customer title with its location name, or N/A when the location
 * id has no match. Receiving progress is filled in only when the order status is Shipped or later
 * in the enum order. Before that, TotalDestination stays null and PercentDestination stays 0.
 */
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Purchase
{
    public class PurchaseOrderViewModel : BaseOrderViewModel<PurchaseOrderModel>
    {
        public PurchaseOrderViewModel(
            PurchaseOrderModel model,
            ITranslationService translationService,
            IReadOnlyList<LocationModel> locations) : base(model, translationService, locations, OrderPlacementType.Receiving)
        {
            OrderNameTitle = translationService.Translate(csPurchase) + ":";
            OrderDestinationTitle = translationService.Translate(csCustomer) + ":";
            Destination = locations.FirstOrDefault(x => x.Id == model.DestinationLocationId)?.Name
                                    ?? translationService.Translate(csNA);

            if (model.Status >= Constant.Enums.Orders.OrderStatus.Shipped)
            {
                // For example, 6 of 8 received gives the text "<Receiving>: 6" and 0.75.
                TotalDestination = $"{translationService.Translate(csReceiving)}: {model.DestinationVerified}";
                PercentDestination = (double)model.DestinationVerified / (double)model.Quantity;
            }
        }

        public string TotalDestination { get; }

        public double PercentDestination { get; }
    }
}
