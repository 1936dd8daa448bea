/*
 * Provides a base for order screens that reads navigation parameters on initialization. It sets
 * translated title properties and stores the chosen placement type in the IOrdersContext. It also
 * manages order-status selection: OpenOrderStatusesPopUpCommand shows a popup bound to this view
 * model, and SelectOrderStatusCommand hides it and assigns SelectedOrderStatus. That assignment's
 * change callback syncs IsSelected across Statuses and the four status flags, and only then does
 * the command call the OnSelectOrderStatusCommandAsync hook that subclasses override.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Common;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Device.ViewModels.Base;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public abstract class OrdersViewModelBase : ViewModelLocationBase
    {
        private bool _isShippingTranferOrders;
        private string _ordersTypeTitle;
        private string _orderPlacementTypeTitle;
        private string _ordersTitle;
        /// <summary>
        /// Receives the selected placement type during InitializeAsync, so it is available outside
        /// this view model.
        /// </summary>
        private readonly IOrdersContext _ordersContext;
        protected IResourcesProvider _resourcesProvider;
        private string _OrderName;
        private OrderStatusViewModel _SelectedOrderStatus;

        /// <summary>
        /// Set only when the navigation parameters carry a placement type, otherwise it keeps its
        /// default value.
        /// </summary>
        protected OrderPlacementType OrderPlacementType { get; private set; }

        protected IOrdersService _ordersService { get; }

        protected INotificationsService _notificationsService { get; private set; }

        public ObservableCollection<OrderStatusViewModel> Statuses { get; set; } = new ObservableCollection<OrderStatusViewModel>();

        public OrdersViewModelBase(IViewModelBaseFacade viewModelLocationBaseFacade, IOrdersService ordersService,
            IOrdersContext ordersContext, IResourcesProvider resourcesProvider, INotificationsService notificationsService) : base(viewModelLocationBaseFacade)
        {
            _ordersService = ordersService;
            _ordersContext = ordersContext;
            _resourcesProvider = resourcesProvider;
            _notificationsService = notificationsService;

            // Both commands wrap private handlers, so subclasses react to status changes through
            // OnSelectOrderStatusCommandAsync rather than by replacing the commands.
            OpenOrderStatusesPopUpCommand = new AsyncCommand(OpenOrderStatusesPopUpCommandAsync);
            SelectOrderStatusCommand = new AsyncCommand<OrderStatusViewModel>(SelectOrderStatusCommandAsync);
        }

        public ICommand OpenOrderStatusesPopUpCommand { get; }
        public ICommand SelectOrderStatusCommand { get; }


        #region -- Public properties --

        public string OrdersTitle { get => _ordersTitle; set => SetProperty(ref _ordersTitle, value); }
        public string OrdersTypeTitle { get => _ordersTypeTitle; set => SetProperty(ref _ordersTypeTitle, value); }
        public string OrderName { get => _OrderName; set => SetProperty(ref _OrderName, value); }
        public string OrderPlacementTypeTitle { get => _orderPlacementTypeTitle; set => SetProperty(ref _orderPlacementTypeTitle, value); }

        /// <summary>
        /// Passes OnSelectedOrderStatusChanged as the change callback, which keeps Statuses and the
        /// four flags consistent with this value.
        /// </summary>
        public OrderStatusViewModel SelectedOrderStatus { get => _SelectedOrderStatus; set => SetProperty(ref _SelectedOrderStatus, value, OnSelectedOrderStatusChanged); }

        /// <summary>
        /// This flag and the three below start as true through their field initializers, so before
        /// any status is chosen all four report selected.
        /// </summary>
        public bool IsNewOrApprovalStatusSelected { get => _isNewOrApprovalStatusSelected; set => SetProperty(ref _isNewOrApprovalStatusSelected, value); }

        public bool IsShippingQCorShippedStatusSelected { get => _isShippingQCorShippedStatusSelected; set => SetProperty(ref _isShippingQCorShippedStatusSelected, value); }

        public bool IsReceivingQCStatusSelected { get => _isReceivingQCStatusSelected; set => SetProperty(ref _isReceivingQCStatusSelected, value); }

        public bool IsCompletedStatusSelected { get => _isCompletedStatusSelected; set => SetProperty(ref _isCompletedStatusSelected, value); }

        public bool IsShippingTranferOrders { get => _isShippingTranferOrders; set => SetProperty(ref _isShippingTranferOrders, value); }

        #endregion

        public override async Task InitializeAsync(INavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Once initialized, navigating back with no parameters keeps the existing state
            // instead of redoing location setup and titles.
            if (IsInitialized && parameters.Any() == false)
                return;

            await SetupLocationAsync(false, int.MinValue);

            // Only Shipping and Receiving get a title. Any other placement value still updates the
            // context and flags but leaves OrderPlacementTypeTitle as it was.
            if (parameters.TryGetValue(ParamKey.OrderPlacementType.ToString(), out OrderPlacementType orderPlacementType))
            {
                OrderPlacementType = orderPlacementType;
                _ordersContext.SelectedOrderPlacementType = OrderPlacementType;
                // True only for Shipping, so Receiving and every other placement value set it to
                // false.
                IsShippingTranferOrders = orderPlacementType == OrderPlacementType.Shipping;

                switch (OrderPlacementType)
                {
                    case OrderPlacementType.Shipping:
                        OrderPlacementTypeTitle = _translationService.Translate(TranslationConstants.csShip);
                        break;

                    case OrderPlacementType.Receiving:
                        OrderPlacementTypeTitle = _translationService.Translate(TranslationConstants.csReceive);
                        break;
                }
            }

            if (parameters.TryGetValue(ParamKey.Model.ToString(), out OrderDetailModel orderDetail))
            {
                OrdersTitle = orderDetail.Order.Name;

                // A new order gets the combined create-and-transfer title and returns before the
                // type switch, so its Type is ignored. Order types other than the three listed
                // leave OrdersTypeTitle unchanged.
                if (orderDetail.Order.IsNewOrder())
                {
                    OrdersTypeTitle = _translationService.Translate(TranslationConstants.csCreate) + " " + _translationService.Translate(TranslationConstants.csTransfer);
                    return;
                }

                switch (orderDetail.Order.Type)
                {
                    case Constant.Enums.OrderType.Sale:
                        OrdersTypeTitle = _translationService.Translate(TranslationConstants.csSales) + ":";
                        break;

                    case Constant.Enums.OrderType.Transfer:
                        OrdersTypeTitle = _translationService.Translate(TranslationConstants.csTransfer) + ":";
                        break;

                    case Constant.Enums.OrderType.Purchase:
                        OrdersTypeTitle = _translationService.Translate(TranslationConstants.csPurchases) + ":";
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing by default. It runs only after SelectedOrderStatus has already changed.
        /// </summary>
        protected virtual Task OnSelectOrderStatusCommandAsync(OrderStatusViewModel orderStatusViewModel)
        {

            return Task.CompletedTask;
        }

        private async Task SelectOrderStatusCommandAsync(OrderStatusViewModel orderStatusViewModel)
        {
            // The popup is hidden first, so it closes even when the choice is null or repeats the
            // current status.
            await _navigationService.HidePopup();

            // Reselecting the current status does not reassign it, and the hook is skipped.
            if (orderStatusViewModel == null || orderStatusViewModel == SelectedOrderStatus)
                return;

            SelectedOrderStatus = orderStatusViewModel;

            await OnSelectOrderStatusCommandAsync(orderStatusViewModel);
        }

        private Task OpenOrderStatusesPopUpCommandAsync()
        {
            return _navigationService.ShowOrderStatusesPopup(this);
        }

        private bool _isNewOrApprovalStatusSelected = true;
        private bool _isShippingQCorShippedStatusSelected = true;
        private bool _isReceivingQCStatusSelected = true;
        private bool _isCompletedStatusSelected = true;

        /// <summary>
        /// Clears IsSelected on every status and then marks the chosen one. Each flag becomes true
        /// only for one status: New, Shipped, ReceivingQC or Completed respectively. For example,
        /// choosing Shipped sets IsShippingQCorShippedStatusSelected and turns the other three
        /// false.
        /// </summary>
        private void OnSelectedOrderStatusChanged()
        {
            Statuses.ForEach(x => x.IsSelected = false);
            SelectedOrderStatus.IsSelected = true;
            IsNewOrApprovalStatusSelected = SelectedOrderStatus.Status == Constant.Enums.Orders.OrderStatus.New;
            IsShippingQCorShippedStatusSelected = SelectedOrderStatus.Status == Constant.Enums.Orders.OrderStatus.Shipped;
            IsReceivingQCStatusSelected = SelectedOrderStatus.Status == Constant.Enums.Orders.OrderStatus.ReceivingQC;
            IsCompletedStatusSelected = SelectedOrderStatus.Status == Constant.Enums.Orders.OrderStatus.Completed;
        }
    }
}
