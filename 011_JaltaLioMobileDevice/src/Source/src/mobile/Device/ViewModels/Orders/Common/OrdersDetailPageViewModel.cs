/*
 * Detail view model for an existing order, built on the create-order view model and typed to a
 * specific order model. Initialization stores a typed reference to the order and a deep snapshot
 * of the whole detail model. That snapshot later drives unsaved-change detection, skipping
 * unchanged name saves, and the choice of notification after an update. Saving goes through the
 * orders service's update call, and after saving the page navigates back. Tag data for a product
 * is fetched lazily before its tags popup opens.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Device.ViewModels.Base;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public abstract class OrdersDetailPageViewModel<TOrderModel> : OrdersCreatePageViewModel where TOrderModel : OrderModel
    {
        /// <summary>
        /// Snapshot taken once in InitializeAsyncVirtual. Every later comparison against the
        /// original order reads from it, so it must not be mutated.
        /// </summary>
        private OrderDetailModel _orderModelOriginal;
        protected TOrderModel _orderModel;

        public OrdersDetailPageViewModel(IViewModelBaseFacade viewModelLocationBaseFacade,
                                         IOrdersService ordersService,
                                         IOrdersContext ordersContext,
                                         IResourcesProvider resourcesProvider,
                                         ViewModelLocationSelection viewModelLocationSelection,
                                         INotificationsService notificationsService,
                                         IKeyboardService keyboardService)
            : base(viewModelLocationBaseFacade,
                   ordersService,
                   ordersContext,
                   resourcesProvider,
                   viewModelLocationSelection,
                   notificationsService,
                   keyboardService)
        {
            OpenProductDetailPopupCommand = new AsyncCommand<ProductOrdersViewModel>(OpenProductDetailPopupCommandAsync);
        }

        public ICommand OpenProductDetailPopupCommand { get; }

        protected override void InitializeAsyncVirtual()
        {
            // Cast fails at runtime if the loaded order is not of the subclass's order type.
            _orderModel = (TOrderModel)Model.Order;
            _orderModelOriginal = (OrderDetailModel)Model.Clone();
            // Picks the status group containing the order's current status. Otherwise it falls
            // back to the first group, which throws if Statuses is empty.
            SelectedOrderStatus = Statuses.FirstOrDefault(x => x.Statuses.Contains(Model.Order.Status)) ?? Statuses.First();
            IsOpenedExistedOrder = true;
            IsCanEditProducts = CanEditProducts();
        }

        protected virtual bool CanEditProducts()
        {
            // Products are editable only for shipping placements whose numeric status value is
            // below 31.
            return OrderPlacementType == OrderPlacementType.Shipping && (int)Model.Order.Status < 31;
        }

        protected override async Task<bool> SaveOrderAsyncVirtualAsync(OrderDetailModel model)
        {
            var result = await _ordersService.UpdateOrder(model);

            // A null response or a response without an order counts as a failed save.
            return result != null && result.Order != null;
        }

        protected override bool IsAnyUnSavedChangesVirtual()
        {
            // Any difference in the serialized form counts as an unsaved change, including edits
            // later reverted to an equivalent but differently serialized value.
            return JsonConvert.SerializeObject(_orderModelOriginal) != JsonConvert.SerializeObject(Model);
        }


        protected override Task VerifyOrderAfterSavingAsync(OrderDetailModel model)
        {
            // For shipping placements the base handles verification. The branches below only run
            // for other placement types.
            if (OrderPlacementType == OrderPlacementType.Shipping)
            {
                return base.VerifyOrderAfterSavingAsync(model);
            }

            // A specific notification is shown only when the status moved forward to that state
            // from a lower original value. The checks run in order and the first match wins. For
            // example, if the order was originally below Shipped and is now Shipped, the shipped
            // notice is shown. An order saved without a status change gets the generic updated
            // notice.
            if (Model.Order.Status == Constant.Enums.Orders.OrderStatus.Shipped && (int)_orderModelOriginal.Order.Status < (int)Constant.Enums.Orders.OrderStatus.Shipped)
            {
                _notificationsService.ShowNotificationOrderIsShipped(model.Order.Name);
            }
            else if (Model.Order.Status == Constant.Enums.Orders.OrderStatus.ReceivingQC && (int)_orderModelOriginal.Order.Status < (int)Constant.Enums.Orders.OrderStatus.ReceivingQC)
            {
                _notificationsService.ShowNotificationOrderIsMarkedReceivingQC(model.Order.Name);
            }
            else if (Model.Order.Status == Constant.Enums.Orders.OrderStatus.Completed && (int)_orderModelOriginal.Order.Status < (int)Constant.Enums.Orders.OrderStatus.Completed)
            {
                _notificationsService.ShowNotificationOrderMarkedCompleted(model.Order.Name);
            }
            else
            {
                _notificationsService.ShowNotificationOrderIsUpdated(model.Order.Name);
            }

            // Navigation back happens after whichever notification was shown.
            return _navigationService.GoBackAsync(GetNavigatedAwareParameters());
        }

        protected override Task<bool> SaveOrderNameCommandAsyncVirtual(string name)
        {
            // An unchanged name resolves as success without calling the base save.
            if (name == _orderModelOriginal.Order.Name)
            {
                return Task.FromResult(true);
            }

            return base.SaveOrderNameCommandAsyncVirtual(name);
        }

        protected override async Task OnSelectOrderStatusCommandAsync(OrderStatusViewModel orderStatusViewModel)
        {
            // Moving a verified order back to New first asks whether to delete its verified tags.
            // If the user declines, the previous status is reselected and the base handler is
            // skipped.
            if (orderStatusViewModel.Status == Constant.Enums.Orders.OrderStatus.New && Model.IsAnyVerifiedTags())
            {
                var res = await ShowPopUpToCleanVerifiedTags();

                if (!res)
                {
                    SelectedOrderStatus = Statuses.First(x => x.Statuses.Contains(Model.Order.Status));
                    return;
                }
            }

            await base.OnSelectOrderStatusCommandAsync(orderStatusViewModel);
        }

        private async Task OpenProductDetailPopupCommandAsync(ProductOrdersViewModel model)
        {
            // Tags are fetched only when at least one tag string is null or empty, so already
            // loaded tags avoid a service call.
            if (model.Model.Tags.Any(x => string.IsNullOrEmpty(x.Tag)))
            {
                IsBusy = true;
                try
                {
                    await _ordersService.GetOrderItemTagsForModel(model.Model);
                }
                catch (Exception ex)
                {
                    // A failed fetch is logged and shown to the user. The tags popup below still
                    // opens with whatever data the model holds.
                    _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OpenProductDetailPopupCommandAsync));

                    await _navigationService.ShowErrorPopUpAsync(LoggingMessages.Error.csErrorOccuredDuring + " GetOrderItemTags" + Environment.NewLine + Environment.NewLine + ex.Message);
                }
                finally
                {
                    // Resetting IsBusy in finally clears the busy state on both success and
                    // failure.
                    IsBusy = false;
                }
            }

            await _navigationService.ShowOrderTagsPopUpAsync(model.Model, OrderPlacementType, Model.Order.Type, Model.Order.Status);
        }

        private async Task<bool> ShowPopUpToCleanVerifiedTags()
        {
            // Turns the popup's two button commands into an awaitable result. Confirm completes it
            // with true and cancel with false.
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();

            await _navigationService.ShowWarningPopUpAsync(
                _translationService.Translate(TranslationConstants.csTheOrderHasBeenVerifiedWouldYouLikeToDeleteAssociatedTags),
                string.Empty,
                string.Empty,
                string.Empty,
                GetOrderTitle(),
                String.Empty,
                string.Empty,
                new DelegateCommand(() => { taskCompletionSource.SetResult(true); }),
                new DelegateCommand(() => { taskCompletionSource.SetResult(false); }),
                Application.Core.Enums.WarningPopUpType.Question,
                Application.Core.Enums.WarningPopUpButtonsOrientation.Horizontal);

            // Waits until one of the buttons runs its command, not just until the popup is shown.
            return await taskCompletionSource.Task;
        }
    }
}
