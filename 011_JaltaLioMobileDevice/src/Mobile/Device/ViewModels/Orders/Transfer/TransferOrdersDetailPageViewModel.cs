/*
 * Detail-page view model for transfer orders, built on the generic orders detail view model with
 * TransferOrderModel as its order type. On initialization it sets a translated "Transfer:"
 * heading. It then looks up the order's destination among the location picker's locations. If the
 * lookup finds a match, the picker selects and accepts it. If not, destination editing is locked
 * and the picker is marked as accepted. The destination id reported to the base class comes
 * straight from the order model.
 */
using System.Linq;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Device.ViewModels.Locations;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Transfer
{
    public sealed class TransferOrdersDetailPageViewModel :
        OrdersDetailPageViewModel<TransferOrderModel>
    {
        public TransferOrdersDetailPageViewModel(
            IViewModelBaseFacade viewModelLocationBaseFacade,
            IOrdersService ordersService,
            IOrdersContext ordersContext,
            IResourcesProvider resourcesProvider,
            ViewModelLocationSelection viewModelLocationSelection,
            INotificationsService notificationsService,
            IKeyboardService keyboardService) : base(
            viewModelLocationBaseFacade,
            ordersService,
            ordersContext,
            resourcesProvider,
            viewModelLocationSelection,
            notificationsService,
            keyboardService)
        {
        }

        protected override void InitializeAsyncVirtual()
        {
            // Base initialization runs before any of the transfer-specific steps below.
            base.InitializeAsyncVirtual();

            OrdersTypeTitle = $"{_translationService.Translate(TranslationConstants.csTransfer)}:";
            // FirstOrDefault yields null when no location has the order's id, for example an order
            // whose destination id is 7 and a list without id 7; the null is still passed on and
            // the else branch runs.
            var destinationLocation =
                DestinationLocationViewModel.Locations.FirstOrDefault(x => x.Model.Id == _orderModel.DestinationLocationId);

            SetDestinationLocationVirtual(destinationLocation);

            if (destinationLocation != null)
            {
                // Selection has to happen before acceptance, because the accept command takes
                // whatever location was just set as selected.
                DestinationLocationViewModel.SetSelectedLocationCommand.Execute(destinationLocation);
                DestinationLocationViewModel.AcceptLocationCommand.Execute();
            }
            else
            {
                // Without a matching location, the field cannot be edited and is flagged as
                // accepted even though nothing was selected.
                IsDestinationLocationEditable = false;
                DestinationLocationViewModel.IsAcceptedSelectedLocation = true;
            }
        }

        /// <summary>
        /// Returns the id stored on the order itself, whether or not a matching location was found
        /// during initialization.
        /// </summary>
        protected override int GetDestinationLocationIdVirtual()
        {
            return _orderModel.DestinationLocationId;
        }
    }
}
