/*
 * Drives the detail page of a purchase order through the shared order-detail base, which calls
 * these overrides. On start-up it resolves the destination location and either selects and accepts
 * it, or locks it as accepted when it can't be found. It supplies the step list shown for each
 * status, which ends in a receiving step instead of Complete when the placement is Receiving.
 * Products can't be edited or added here: the origin counts as verified, and only destination
 * verification drives progress and the completion pop-up.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Exceptions;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Purchase
{
    public class PurchaseOrdersDetailPageViewModel : OrdersDetailPageViewModel<Application.Core.Models.Orders.PurchaseOrderModel>
    {
        public PurchaseOrdersDetailPageViewModel(
            IViewModelBaseFacade viewModelLocationBaseFacade,
            IOrdersService ordersService,
            IOrdersContext ordersContext,
            IResourcesProvider resourcesProvider,
            ViewModelLocationSelection viewModelLocationSelection,
            INotificationsService notificationsService,
            IKeyboardService keyboardService)
                : base(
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
            // The base initialisation must run first, because the code below reads _orderModel and
            // the location list it prepares.
            base.InitializeAsyncVirtual();

            OrdersTypeTitle = _translationService.Translate(csPurchase) + ":";

            var location = DestinationLocationViewModel.Locations.FirstOrDefault(x => x.Model.Id == _orderModel.DestinationLocationId);
            // Gets called even with a null location, so the base learns that no destination was
            // matched.
            SetDestinationLocationVirtual(location);

            if (location != null)
            {
                // Selecting and then accepting, in this order, makes the matched location the
                // accepted destination.
                DestinationLocationViewModel.SetSelectedLocationCommand.Execute(location);
                DestinationLocationViewModel.AcceptLocationCommand.Execute();
            }
            else
            {
                // No match: the destination can't be changed, and it is flagged as accepted so the
                // page doesn't wait for a choice.
                IsDestinationLocationEditable = false;
                DestinationLocationViewModel.IsAcceptedSelectedLocation = true;
            }
        }

        private bool IsReceiving => OrderPlacementType == Application.Core.Enums.Orders.OrderPlacementType.Receiving;

        /// <summary>
        /// Yields the steps shown for a status; each guarded case must stay above its unguarded
        /// twin, because the unguarded one catches every other placement. Because this is an
        /// iterator, an unknown status throws only once the result is enumerated.
        /// </summary>
        protected override IEnumerable<OrderStatusViewModel> GetStatusesByOrderStatusVirtual(OrderStatus status)
        {
            switch (status)
            {
                // Receiving placement ends in the receiving step; other placements end in
                // Complete.
                case OrderStatus.New when IsReceiving:
                    yield return OrderStatusViewModel.CreateNew();

                    yield return OrderStatusViewModel.CreatePurchaseInTransit();

                    yield return OrderStatusViewModel.CreateOrderReceiving();
                    break;
                case OrderStatus.New:
                    yield return OrderStatusViewModel.CreateNew();

                    yield return OrderStatusViewModel.CreatePurchaseInTransit();

                    yield return OrderStatusViewModel.CreateComplete();
                    break;

                case OrderStatus.Approved when IsReceiving:
                    yield return OrderStatusViewModel.CreatePurchaseInTransit();

                    yield return OrderStatusViewModel.CreateOrderReceiving();
                    break;
                case OrderStatus.Approved:
                    yield return OrderStatusViewModel.CreatePurchaseInTransit();

                    yield return OrderStatusViewModel.CreateComplete();
                    break;

                case OrderStatus.Shipped when IsReceiving:
                    yield return OrderStatusViewModel.CreateOrderReceiving();
                    break;
                case OrderStatus.Shipped:

                    yield return OrderStatusViewModel.CreateOrderReceiving();

                    yield return OrderStatusViewModel.CreateComplete();
                    break;

                // A completed order shows all three later steps, whatever the placement.
                case OrderStatus.Completed:
                    yield return OrderStatusViewModel.CreatePurchaseInTransit();

                    yield return OrderStatusViewModel.CreateOrderReceiving();

                    yield return OrderStatusViewModel.CreateComplete();
                    break;

                default:
                    // The message comes from the resource template and gets the status value
                    // formatted into it.
                    throw new TranslatedMessageException(string.Format(_resourcesProvider.GetResourceManager().GetString(csOrderStatusWithOutStatuses), status));
            }
        }

        protected override int GetDestinationLocationIdVirtual()
        {
            return _orderModel.DestinationLocationId;
        }

        protected override bool CanEditProducts()
        {
            return false;
        }

        protected override bool CanSelectProducts()
        {
            return false;
        }

        protected override bool CanSelectProductsByScanning()
        {
            return false;
        }

        /// <summary>
        /// The origin counts as verified, so only the destination side decides what is left to
        /// verify.
        /// </summary>
        protected override bool IsOriginAnyVerifiedVirtual()
        {
            return true;
        }

        protected override bool IsAnyUnVerifiedDestinationVirtual()
        {
            // For example, 6 verified of 8 ordered returns true; 8 of 8 returns false.
            return Model.Order.DestinationVerified < Model.Order.Quantity;
        }

        protected override string GetScanVerifyButtonTitle()
        {
            return _translationService.Translate(csVerify);
        }

        protected override Task VerifyOrderAfterSavingWithAllCompletelyVerifiedProductsAsync()
        {
            // Positional arguments follow the named ones, so their order must match the method's
            // parameters. Only the confirm command is given; it shows the passed-QC notice and
            // returns to the order list.
            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(csAllItemsAreVerifiedAndTheOrderIsMarkedAsShippingQC),
                title: string.Empty,
                subMessage: string.Empty,
                string.Empty,
                GetOrderTitle(),
                okButtonTitle: string.Empty,
                noButtonTitle: string.Empty,
                new AsyncCommand(async () => await ShowOrderPasssedShippingQCNotificationAndNavigateToOrdersListAsync()),
                null,
                WarningPopUpType.Confirmation);
        }

        protected override bool IsProgressVerificationVisibleVirtual()
        {
            // Progress is shown only when destination counts are visible, products exist and the
            // info tab isn't selected.
            return IsDestinationVerifiedCountVisible && IsAnyProducts && !IsInfoSelected;
        }
    }
}
