/*
 * Builds the card for a sale order in shipping placement. The destination is the customer name
 * taken straight from the model, with no location lookup, under the customer title.
 */
using JaltaLio.Mobile.Application.Core.Models.Locations;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using System.Collections.Generic;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Sale
{
    public class SaleOrderViewModel : BaseOrderViewModel<CustomerOrderModel>
    {
        public SaleOrderViewModel(
            CustomerOrderModel model,
            ITranslationService translationService,
            IReadOnlyList<LocationModel> locations) : base(model, translationService, locations, OrderPlacementType.Shipping)
        {
            OrderNameTitle = translationService.Translate(csSales) + ":";
            OrderDestinationTitle = translationService.Translate(csCustomer) + ":";
            Destination = model.CustomerName;
        }
    }
}
