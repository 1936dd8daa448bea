/*
 * Builds the card for a transfer order in either placement. The destination location name and
 * receiving progress are always filled in. On the receiving side, from ShippingQC onward, origin
 * and destination swap values and titles. The origin verification figures from the base stay
 * unchanged.
 */
using JaltaLio.Mobile.Application.Core.Models.Orders;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using System.Linq;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Transfer
{
    public class TransferOrderViewModel : BaseOrderViewModel<TransferOrderModel>
    {
        public TransferOrderViewModel(
            TransferOrderModel model,
            ITranslationService translationService,
            IReadOnlyList<LocationModel> locations,
            OrderPlacementType orderPlacementType) : base(model, translationService, locations, orderPlacementType)
        {
            OrderNameTitle = translationService.Translate(csTransfer) + ":";
            // The name is kept in a local, because Destination may be overwritten by the swap
            // below.
            var destination = locations.FirstOrDefault(x => x.Id == model.DestinationLocationId)?.Name
                                    ?? translationService.Translate(csNA);
            Destination = destination;
            TotalDestination = $"{translationService.Translate(csReceiving)}: {model.DestinationVerified}";
            PercentDestination = (double)model.DestinationVerified / (double)model.Quantity;

            OrderDestinationTitle = translationService.Translate(csDestination) + ":";

            // Relies on the enum order: ShippingQC and every later status trigger the swap.
            if (orderPlacementType == OrderPlacementType.Receiving
                && model.Status >= Constant.Enums.Orders.OrderStatus.ShippingQC)
            {
                // The temporary keeps the base origin name, so with origin A and destination B the
                // card shows origin B and destination A.
                var tempOrigin = Origin;
                Destination = tempOrigin;

                Origin = destination;

                OrderDestinationTitle = translationService.Translate(csOrigin) + ":";
                OrderOriginTitle = translationService.Translate(csDestination) + ":";
            }
        }

        public string TotalDestination { get; }

        public double PercentDestination { get; }
    }
}
