/*
 * Drives the detail page of a sale order, whose destination is a customer, not a location.
 * Initialisation labels the destination with the customer name, marks it accepted and turns off
 * the receiving-QC and shipped statuses. The status image and the step list depend on whether
 * shipping QC has passed. Products are only verified by scanning while origin verification is
 * incomplete. After a fully verified save, the user chooses between completing the order and
 * leaving it at shipping QC.
 */
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Exceptions;
using static JaltaLio.Mobile.Application.Core.TranslationConstants;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Sale
{
    public sealed class SaleOrdersDetailPageViewModel : OrdersDetailPageViewModel<Application.Core.Models.Orders.CustomerOrderModel>
    {
        public SaleOrdersDetailPageViewModel(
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
            // The base must initialise first, since _orderModel and the location view model are
            // used below.
            base.InitializeAsyncVirtual();

            OrdersTypeTitle = _translationService.Translate(csSale) + ":";
            DestinationTitle = _translationService.Translate(csCustomer) + ":";
            OrderDestinationLocationTitle = _orderModel.CustomerName;
            // With no location to choose, the destination is treated as already accepted.
            DestinationLocationViewModel.IsAcceptedSelectedLocation = true;

            IsStatusReceivingQCAvailable = false;
            IsStatusShippedAvailable = false;
        }

        protected override string GetImageByOrderStatusVirtual(OrderStatus status)
        {
            // New and Pending share one image; ShippingQC and Completed each have a passed and a
            // not-passed variant. This switch throws at once for any other status, unlike the
            // iterator below.
            return status switch
            {
                OrderStatus.New or OrderStatus.Pending => ImagesConstants.csOrderSalesNew,
                OrderStatus.ShippingQC => IsShippingQCPassed() ? ImagesConstants.csOrderSalesPassedShippingQC : ImagesConstants.csOrderSalesShippingQC,
                OrderStatus.Completed => IsShippingQCPassed() ? ImagesConstants.csOrderSalesCompleted : ImagesConstants.csOrderSalesSkippedShippingQC,
                _ => throw new ArgumentException($"Order Status:{status} doesnt have an image state")
            };
        }

        /// <summary>
        /// Steps add Complete only once shipping QC has passed; a completed order uses the full
        /// images for all three steps. An unknown status throws only when the sequence is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<OrderStatusViewModel> GetStatusesByOrderStatusVirtual(OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.New:
                case OrderStatus.Pending:
                    yield return OrderStatusViewModel.CreateSale();

                    yield return OrderStatusViewModel.CreateSaleShippingQC();

                    if (IsShippingQCPassed())
                    {
                        yield return OrderStatusViewModel.CreateComplete();
                    }

                    break;
                case OrderStatus.ShippingQC:
                    // The current step's image differs for passed and not-yet-passed QC.
                    yield return OrderStatusViewModel.CreateSaleShippingQC(IsShippingQCPassed() ? ImagesConstants.csOrderSalesPassedShippingQCCurrent : ImagesConstants.csOrderSalesShippingQCCurrent);

                    if (IsShippingQCPassed())
                    {
                        yield return OrderStatusViewModel.CreateComplete();
                    }

                    break;
                case OrderStatus.Completed:
                    yield return OrderStatusViewModel.CreateSale(ImagesConstants.csOrderSalesCompletedFull);
                    yield return OrderStatusViewModel.CreateSaleShippingQC(IsShippingQCPassed() ? ImagesConstants.csOrderSalesPassedShippingQCFull : ImagesConstants.csOrderSalesSkippedShippingQCFull);
                    yield return OrderStatusViewModel.CreateComplete(ImagesConstants.csOrderCompleted);

                    break;
                default:
                    throw new TranslatedMessageException(string.Format(_resourcesProvider.GetResourceManager().GetString(csOrderStatusWithOutStatuses), status));
            }
        }

        /// <summary>
        /// An empty or null customer name counts as no destination.
        /// </summary>
        protected override bool IsDestinationSelectedVirtual()
        {
            return !string.IsNullOrEmpty(_orderModel.CustomerName);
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
            // For example, 8 verified of 8 ordered returns false, so scanning stops once origin
            // verification is full.
            return IsCanVerify && Model.Order.OriginVerified < Model.Order.Quantity;
        }

        protected override string GetScanVerifyButtonTitle()
        {
            return _translationService.Translate(csVerify);
        }

        protected override Task VerifyOrderAfterSavingWithAllCompletelyVerifiedProductsAsync()
        {
            // The confirm command completes the order and returns to the list; the second command
            // keeps it at shipping QC, shows that notice, and also returns to the list.
            return _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(csAllItemsAreVerifiedAndTheOrderIsMarkedAsShippingQC) + Environment.NewLine,
                title: string.Empty,
                subMessage: string.Empty,
                _translationService.Translate(csWouldYouLikeToMarkOrderAsCompleted),
                GetOrderTitle(),
                okButtonTitle: string.Empty,
                noButtonTitle: string.Empty,
                new AsyncCommand(async () => await MarkOrderAsCompletedWithNotificationAndNavigateToOrdersListAsync()),
                new AsyncCommand(async () => await ShowOrderPasssedShippingQCNotificationAndNavigateToOrdersListAsync()));
        }
    }
}
