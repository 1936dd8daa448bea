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
            IReadOnlyList<LocationModel> locations) : base(model, translationService, locations, OrderPlacementType.StaffingReceiving)
        {
            OrderNameTitle = translationService.Translate(nameof(Translation.Purchase)) + ":";
            OrderDestinationTitle = translationService.Translate(nameof(Translation.Customer)) + ":";
            Destination = locations.FirstOrDefault(x => x.Id == model.DestinationLocationId)?.Name
                                    ?? translationService.Translate(nameof(Translation.NA));

            if (model.Status >= Constant.Enums.Orders.OrderStatus.Receiving)
            {
                TotalDestination = $"{translationService.Translate(nameof(Translation.Receiving))}: {model.DestinationVerified}";
                PercentDestination = (double)model.DestinationVerified / (double)model.Quantity;
            }
        }

        public string TotalDestination { get; }

        public double PercentDestination { get; }
    }
}
