/*
 * Loads a location's orders into a paged list, ten at a time, in two modes: a normal list driven
 * by the selected status tab and the filter popup, and a free-text search list. The first
 * OnNavigatedTo builds the status tabs, selects the combined tab and loads page 0. Later visits
 * that carry parameters reload the list, and so does a change of accepted location. Every later
 * load goes through one shared one-slot semaphore. Each load reads the shared page counters, item
 * collections and _orderFilterModel. Filter edits, resets and chip removals rewrite
 * _orderFilterModel first, then reset pagination and reload.
 */
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Orders;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Device.ViewModels.Locations;
using JaltaLio.Mobile.Device.ViewModels.Orders.Purchase;
using JaltaLio.Mobile.Device.ViewModels.Orders.Sale;
using JaltaLio.Mobile.Device.ViewModels.Orders.Transfer;
using JaltaLio.Mobile.Presentation.Core.Collections;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public class OrdersListPageViewModel : OrdersViewModelBase
    {
        private readonly IKeyboardService _keyboardService;

        /// <summary>
        /// One-slot gate shared by every non-initial load: tab change, location change, filter
        /// changes, search and infinite scroll. What happens to a call made while it is held is
        /// decided by ExecuteTaskWithSemaphoreAndIgnoreOthers.
        /// </summary>
        private readonly SemaphoreSlim _getOrdersDataAsyncSemaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Page size used for both Take and Offset, e.g. page 2 gives Offset 20 and Take 10. The
        /// infinite-scroll check also compares list counts with _portion times the page counter.
        /// </summary>
        private readonly int _portion = 10;

        /// <summary>
        /// Number of normal-list fetches completed since the last reset. It is incremented after
        /// every successful GetOrders call, even one that returns nothing, and reset to 0 together
        /// with OrderItems.
        /// </summary>
        private int _page;
        /// <summary>
        /// Search-mode counterpart of _page, paired with OrderSearchItems in the same way.
        /// </summary>
        private int _pageBySearch;
        /// <summary>
        /// Set only after the first full load in OnNavigatedTo. Until then location changes do not
        /// reload, and later navigations take the parameter-driven path.
        /// </summary>
        private bool _isInitialized;
        private bool _isEmptyOrdersList;
        private bool _isOrderFilterApplied;
        private bool _isSearchResultsEmpty;
        private bool _isSearchMode;
        private bool _isCanCreateOrder;
        private string _searchText;

        /// <summary>
        /// Current filter. GetOrdersDataAsync replaces it with a rebuilt instance on each load, and
        /// a confirmed filter popup replaces it too; the reset commands mutate it in place.
        /// </summary>
        private OrderFilterModel _orderFilterModel = new OrderFilterModel();

        public ObservableCollection<IOrderViewModel> OrderItems { get; set; } = new ObservableCollection<IOrderViewModel>();
        
        public ObservableRangeCollection<IOrderViewModel> OrderSearchItems { get; set; } = new ObservableRangeCollection<IOrderViewModel>();

        /// <summary>
        /// Chips describing the active filter, built by UpdateSelectedOrderFilterOptions; deleting
        /// a chip relaxes the matching part of _orderFilterModel.
        /// </summary>
        public ObservableCollection<SelectableViewModel<OrderFilterOption>> SelectedOrderFilterOptions { get; } = new ObservableCollection<SelectableViewModel<OrderFilterOption>>();

        public OrdersListPageViewModel(
            IViewModelBaseFacade viewModelLocationBaseFacade,
            IOrdersService ordersService,
            IOrdersContext ordersContext,
            IResourcesProvider resourcesProvider,
            IKeyboardService keyboardService,
            INotificationsService notificationsService)
            : base(
                  viewModelLocationBaseFacade,
                  ordersService,
                  ordersContext,
                  resourcesProvider,
                  notificationsService)
        {
            _keyboardService = keyboardService;

            OpenSearchBarCommand = new DelegateCommand(OnOpenSearchBarCommand);
            HideSearchBarCommand = new DelegateCommand(OnHideSearchBarCommand);
            SearchCommand = new AsyncCommand(OnSearchCommandAsync);
            OpenFilterPopUpCommand = new AsyncCommand(OpenFilterPopUpCommandAsync);
            
            RemainingItemsThresholdReachedCommand = new AsyncCommand(RemainingItemsThresholdReachedCommandAsync);
            OpenOrderCreatePageCommand = new AsyncCommand(OpenOrderCreatePageCommandAsync);
            OpenOrderDetailPageCommand = new AsyncCommand<IOrderViewModel>(OpenOrderDetailPageCommandAsync);
            ResetFilterCommand = new AsyncCommand(ResetFilterCommandAsync);
            DeleteSelectedFilterOptionCommand = new AsyncCommand<SelectableViewModel<OrderFilterOption>>(DeleteSelectedFilterOptionCommandAsync);
            CancellOrderCommand = new AsyncCommand<IOrderViewModel>(CancellOrderCommandAsync);

        }

        public ICommand OpenSearchBarCommand { get; }
        public ICommand OpenFilterPopUpCommand { get; }
        public ICommand HideSearchBarCommand { get; }
        public ICommand SearchCommand { get; }
        public ICommand RemainingItemsThresholdReachedCommand { get; }
        public ICommand OpenOrderCreatePageCommand { get; }
        public ICommand OpenOrderDetailPageCommand { get; }
        public ICommand ResetFilterCommand { get; }
        public ICommand DeleteSelectedFilterOptionCommand { get; }
        public ICommand CancellOrderCommand { get; }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }


        public bool IsSearchMode
        {
            get => _isSearchMode;
            set => SetProperty(ref _isSearchMode, value);
        }

        public bool IsCanCreateOrder
        {
            get => _isCanCreateOrder;
            set => SetProperty(ref _isCanCreateOrder, value);
        }

        public bool IsEmptyOrdersList
        {
            get => _isEmptyOrdersList;
            set => SetProperty(ref _isEmptyOrdersList, value);
        }

        public bool IsSearchResultsEmpty
        {
            get => _isSearchResultsEmpty;
            set => SetProperty(ref _isSearchResultsEmpty, value);
        }

        public bool IsOrderFilterApplied
        {
            get => _isOrderFilterApplied;
            set => SetProperty(ref _isOrderFilterApplied, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Assigned on every visit so the filter's placement type matches this page's before
            // any load or popup uses it.
            _orderFilterModel.OrderPlacementType = OrderPlacementType;

            if (_isInitialized)
            {
                await HandleOnNavigatedToForInitialized(parameters);
                return;
            }

            InitializeStatuses();
            // Creating is offered only on the shipping side when preferences allow transfer
            // orders, matching OpenOrderCreatePageCommandAsync, which always requests a blank
            // transfer order.
            IsCanCreateOrder = OrderPlacementType == OrderPlacementType.Shipping && _applicationPreferences.AllowCreatingTransferOrders;

            // The first tab is the combined tab that InitializeStatuses adds before the
            // single-status tabs.
            SelectedOrderStatus = Statuses.First();

            // Awaited directly rather than through the semaphore; _isInitialized becomes true only
            // after it finishes, so location changes during this first load do not start another
            // one.
            await GetOrdersDataAsync();

            _isInitialized = true;
        }

        #region -- Private helpers --
        /// <summary>
        /// Shipping uses New, ShippingQC, Shipped and Completed; receiving uses Approved, Shipped,
        /// ReceivingQC and Completed. One combined tab holding all four is added first, then one
        /// tab per status, giving five tabs. Clearing first keeps a rerun from duplicating them.
        /// </summary>
        private void InitializeStatuses()
        {
            var statuses = OrderPlacementType == OrderPlacementType.Shipping
                ? new[] { OrderStatus.New, OrderStatus.ShippingQC, OrderStatus.Shipped, OrderStatus.Completed }
                : new[] { OrderStatus.Approved, OrderStatus.Shipped, OrderStatus.ReceivingQC, OrderStatus.Completed };

            Statuses.Clear();
            Statuses.Add(new OrderStatusViewModel(statuses, _translationService, OrderPlacementType));
            statuses.ForEach(x => Statuses.Add(new OrderStatusViewModel(new[] { x }, _translationService, OrderPlacementType)));
        }

        /// <summary>
        /// Does nothing when no parameters came with the navigation. With a Model parameter it
        /// selects the tab that contains the returned order's status and reloads from page 0. A
        /// status no tab lists, such as New on the receiving side, falls back to the combined tab.
        /// </summary>
        private async Task HandleOnNavigatedToForInitialized(INavigationParameters parameters)
        {
            if (parameters.Any() == false)
            {
                return;
            }

            await SetupLocationAsync();

            //Handle Parameters
            if (parameters.TryGetValue(ParamKey.Model.ToString(), out OrderDetailModel model) == true)
            {
                // Cancelled appears in no tab, so for a cancelled order the current tab is kept.
                if (model.Order.Status != OrderStatus.Cancelled)
                {
                    SelectedOrderStatus = Statuses.FirstOrDefault(x => x.Statuses.Any(e => e == model.Order.Status)) ?? Statuses.First();
                }

                await ResetPaginationAndLoadOrdersAsync();
            }
        }

        /// <summary>
        /// Before initialization the first OnNavigatedTo load already uses the location, so no
        /// reload is needed. Afterwards the reload is started without being awaited.
        /// </summary>
        protected override void OnAcceptedSelectedLocationChanged(LocationViewModel newLocation)
        {
            base.OnAcceptedSelectedLocationChanged(newLocation);

            if (_isInitialized == false)
            {
                return;
            }

            ResetPaginationAndLoadOrdersAsync().SafeFireAndForget();
        }

        /// <summary>
        /// Clears both lists and both counters and closes the search bar, then loads page 0 of the
        /// normal list. Filter changes, location changes and returns with a model all end here.
        /// </summary>
        private Task ResetPaginationAndLoadOrdersAsync()
        {
            ResetPagination();
            ResetSearchPagination();

            // Leaves search mode so the reloaded normal list is the one shown; this also clears
            // SearchText and hides the keyboard.
            HideSearchBarCommand.Execute();

            return _getOrdersDataAsyncSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(GetOrdersDataAsync);
        }

        void OnOpenSearchBarCommand()
        {
            IsSearchMode = true;
            // Each search session starts with an empty result list; the normal list and its
            // counter stay as they were.
            ResetSearchPagination();
        }

        void OnHideSearchBarCommand()
        {
            SearchText = string.Empty;

            _keyboardService.HideKeyboard();

            IsSearchMode = false;
        }

        /// <summary>
        /// Ignored outside search mode. Every new search restarts at page 0 of the search results.
        /// </summary>
        private Task OnSearchCommandAsync()
        {
            if (IsSearchMode == false)
            {
                return Task.CompletedTask;
            }

            ResetSearchPagination();

            return _getOrdersDataAsyncSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(GetOrdersDataBySearchAsync);
        }

        /// <summary>
        /// Requests a blank transfer order and opens the create page with it. Failures, including
        /// the null check turned into an exception, are only logged. IsBusy is cleared after the
        /// try/catch either way.
        /// </summary>
        private async Task OpenOrderCreatePageCommandAsync()
        {
            IsBusy = true;

            try
            {
                var blankOrder = await _ordersService.GetBlankOrder(OrderType.Transfer);

                if (blankOrder == null || blankOrder.Order == null)
                {
                    throw new ArgumentException("GetBlankOrder doesnt return valid model");
                }

                var navigationParameters = new NavigationParameters
                {
                    { ParamKey.OrderPlacementType.ToString(), OrderPlacementType },
                    { ParamKey.Model.ToString(), blankOrder }
                };

                await _navigationService.ToTransferOrdersCreatePageAsync(navigationParameters);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OpenOrderCreatePageCommandAsync));
            }

            IsBusy = false;
        }

        /// <summary>
        /// Fetches the full order by id and opens the detail page matching its type. A type other
        /// than Transfer, Sale or Purchase opens nothing, and IsBusy is still cleared.
        /// </summary>
        private async Task OpenOrderDetailPageCommandAsync(IOrderViewModel viewModel)
        {
            IsBusy = true;

            try
            {
                var order = viewModel.GetModel<OrderModel>();

                var orderDetailModel = await _ordersService.GetOrder(order.Id);

                if (orderDetailModel == null || orderDetailModel.Order == null)
                {
                    throw new ArgumentException("GetBlankOrder doesnt return valid model");
                }

                var navigationParameters = new NavigationParameters
                {
                    { ParamKey.OrderPlacementType.ToString(), OrderPlacementType },
                    { ParamKey.Model.ToString(), orderDetailModel }
                };

                if (orderDetailModel.Order.Type == OrderType.Transfer)
                {
                    await _navigationService.ToTransferOrdersDetailPageAsync(navigationParameters);
                }
                else if (orderDetailModel.Order.Type == OrderType.Sale)
                {
                    await _navigationService.ToSaleOrdersDetailPageAsync(navigationParameters);
                }
                else if (orderDetailModel.Order.Type == OrderType.Purchase)
                {
                    await _navigationService.ToPurchaseOrdersDetailPageAsync(navigationParameters);
                }
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OpenOrderDetailPageCommandAsync));
            }

            IsBusy = false;
        }

        /// <summary>
        /// Only the normal list is reset; search results and their counter are left untouched. The
        /// new tab takes effect through SelectedOrderStatus, which GetOrdersDataAsync reads.
        /// </summary>
        protected override Task OnSelectOrderStatusCommandAsync(OrderStatusViewModel orderStatusViewModel)
        {
            ResetPagination();
            return _getOrdersDataAsyncSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(GetOrdersDataAsync);
        }

        void ResetPagination()
        {
            // The counter and list are reset together so the infinite-scroll test, count equal to
            // _portion times _page, starts from 0 equal to 0.
            _page = 0;
            OrderItems.Clear();
        }

        void ResetSearchPagination()
        {
            _pageBySearch = 0;
            OrderSearchItems.Clear();
        }

        private async Task GetOrdersDataAsync()
        {
            // With no accepted location nothing is fetched and the empty-list flag keeps its
            // previous value.
            if(AcceptedSelectedLocation == null)
            {
                return;
            }

            IsLoading = true;

            try
            {
                // Rebuilds the filter. It keeps the popup's order types (the dictionary keys) but
                // replaces each type's statuses from the current tab: [All] for the combined tab,
                // otherwise the tab's statuses that the type supports, which can be an empty list.
                // Shipping filters by origin location and receiving by destination, leaving the
                // other pair null. Properties not copied here take a new OrderFilterModel's
                // defaults.
                _orderFilterModel = new OrderFilterModel
                {
                    OrderTypeStatuses = _orderFilterModel.OrderTypeStatuses
                        .ToDictionary(
                            x => x.Key,
                            x => SelectedOrderStatus.IsAllStatusesByOrderPlacementType ? new List<OrderStatus> { OrderStatus.All } : SelectedOrderStatus.Statuses.Where(y => OrderFilterModel.SupportedOrderStatusesByOrderType(x.Key).Contains(y)).ToList()
                        ),
                    Offset = _page * _portion,
                    Take = _portion,
                    OriginLocationId = OrderPlacementType == OrderPlacementType.Shipping
                        ? AcceptedSelectedLocation.Model.Id
                        : (int?)null,
                    OriginType = OrderPlacementType == OrderPlacementType.Shipping
                        ? AcceptedSelectedLocation.Model.Type.ToLocation()
                        : (LocationTypes?)null,
                    DestinationLocationId = OrderPlacementType == OrderPlacementType.Receiving
                        ? AcceptedSelectedLocation.Model.Id
                        : (int?)null,
                    DestinationType = OrderPlacementType == OrderPlacementType.Receiving
                        ? AcceptedSelectedLocation.Model.Type.ToLocation()
                        : (LocationTypes?)null,
                    OrderBy = _orderFilterModel.OrderBy,
                    OrderDirection = _orderFilterModel.OrderDirection,
                    Asc = _orderFilterModel.Asc,
                    StartDate = _orderFilterModel.StartDate,
                    EndDate = _orderFilterModel.EndDate,
                    OrderPlacementType = _orderFilterModel.OrderPlacementType
                };

                var items = await _ordersService.GetOrders(_orderFilterModel);

                // Advances even when the page is empty. With 25 orders the fetches return 10, 10
                // and 5, leaving 25 items against 30 after the third, so scrolling stops. With
                // exactly 20, a third fetch returns nothing and 20 against 30 stops it as well.
                _page++;

                if (items.Any())
                {
                    items
                        .Select(x => GetOrderViewModelByOrderType(x))
                        .ForEach(x => OrderItems.Add(x));
                }

                // Judged over the whole accumulated list, not only the page just fetched.
                IsEmptyOrdersList = !OrderItems.Any();
            }
            catch (Exception exc)
            {
                // A failed fetch is logged and leaves _page unchanged, since the increment comes
                // after the awaited call; IsLoading is still cleared.
                _logger.LogError(exc, nameof(GetOrdersDataAsync), nameof(GetOrdersDataAsync));
            }

            IsLoading = false;
        }

        /// <summary>
        /// Search ignores the tab, dates, sorting and the popup's type choice. It queries all
        /// supported statuses for Transfer and Sale, plus Purchase on the receiving side, limited
        /// to the accepted location the same way as the normal list.
        /// </summary>
        private async Task GetOrdersDataBySearchAsync()
        {
            IsLoading = true;

            try
            {
                var filterModel = new OrderFilterModel
                {
                    SearchString = SearchText,
                    Offset = _pageBySearch * _portion,
                    Take = _portion,
                    OriginLocationId = OrderPlacementType == OrderPlacementType.Shipping
                        ? AcceptedSelectedLocation.Model.Id
                        : (int?)null,
                    OriginType = OrderPlacementType == OrderPlacementType.Shipping
                        ? AcceptedSelectedLocation.Model.Type.ToLocation()
                        : (LocationTypes?)null,
                    DestinationLocationId = OrderPlacementType == OrderPlacementType.Receiving
                        ? AcceptedSelectedLocation.Model.Id
                        : (int?)null,
                    DestinationType = OrderPlacementType == OrderPlacementType.Receiving
                        ? AcceptedSelectedLocation.Model.Type.ToLocation()
                        : (LocationTypes?)null,
                    OrderTypeStatuses = new Dictionary<OrderType, List<OrderStatus>>
                    {
                        { OrderType.Transfer, OrderFilterModel.SupportedOrderStatusesByOrderType(OrderType.Transfer).ToList() },
                        { OrderType.Sale, OrderFilterModel.SupportedOrderStatusesByOrderType(OrderType.Sale).ToList() }
                    }
                };

                if (OrderPlacementType == OrderPlacementType.Receiving)
                {
                    filterModel.OrderTypeStatuses.Add(OrderType.Purchase, OrderFilterModel.SupportedOrderStatusesByOrderType(OrderType.Purchase).ToList());
                }

                var filterResult = await _ordersService.GetOrders(filterModel);

                _pageBySearch++;

                if (filterResult.Any())
                {
                    OrderSearchItems.AddRange(filterResult.Select(x => GetOrderViewModelByOrderType(x)));
                }

                // The two flags split the empty case: no results with blank text shows the
                // empty-list state, and no results with text shows the no-results state.
                IsEmptyOrdersList = !OrderSearchItems.Any() && string.IsNullOrEmpty(SearchText);
                IsSearchResultsEmpty = !OrderSearchItems.Any() && !string.IsNullOrEmpty(SearchText);
            }
            catch (Exception exc)
            {
                _logger.LogError(exc, nameof(GetOrdersDataAsync), nameof(GetOrdersDataBySearchAsync));
            }

            IsLoading = false;
        }

        /// <summary>
        /// More is requested only while the list holds exactly whole pages, meaning the last fetch
        /// returned a full portion. In search mode the list must also be non-empty, so scrolling
        /// before any search (0 items, page 0) does not trigger a fetch.
        /// </summary>
        private Task RemainingItemsThresholdReachedCommandAsync()
        {
            if (IsSearchMode == true)
            {
                if (OrderSearchItems.Any() == true && OrderSearchItems.Count == _portion * _pageBySearch)
                {
                    return _getOrdersDataAsyncSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(GetOrdersDataBySearchAsync);
                }
            }
            else if (OrderItems.Count == _portion * _page)
            {
                return _getOrdersDataAsyncSemaphoreSlim.ExecuteTaskWithSemaphoreAndIgnoreOthers(GetOrdersDataAsync);
            }

            return Task.CompletedTask;
        }

        async Task OpenFilterPopUpCommandAsync()
        {
            // The popup edits a clone, so a dismissed popup (null result) leaves the current
            // filter and list untouched.
            var result = await _navigationService.ShowOrdersFilterPopUpAsync(_orderFilterModel.Clone() as OrderFilterModel);

            if (result == null)
            {
                return;
            }

            _orderFilterModel = result;
            // Chips are rebuilt from scratch on each confirmed filter and shown only when the
            // filter differs from the default.
            IsOrderFilterApplied = !_orderFilterModel.IsDefaultFilter();

            SelectedOrderFilterOptions.Clear();

            if (IsOrderFilterApplied)
            {
                UpdateSelectedOrderFilterOptions();
            }

            await ResetPaginationAndLoadOrdersAsync();
        }

        /// <summary>
        /// An order-type chip is added only when exactly one order type is selected; a type outside
        /// the three cases gets an empty translation key. A date chip is added only when both dates
        /// are set, titled with the named period if one is selected, otherwise with both dates as
        /// MM/dd/yyyy in invariant culture joined by a hyphen.
        /// </summary>
        private void UpdateSelectedOrderFilterOptions()
        {
            if (_orderFilterModel.OrderTypeStatuses.Count == 1)
            {
                var orderTypeStatusesPair = _orderFilterModel.OrderTypeStatuses.First();
                var orderType = orderTypeStatusesPair.Key;
                var orderTypeTranslationKey = string.Empty;

                switch (orderType)
                {
                    case OrderType.Transfer:
                        orderTypeTranslationKey = TranslationConstants.csTransfers;
                        break;
                    case OrderType.Sale:
                        orderTypeTranslationKey = TranslationConstants.csSales;
                        break;
                    case OrderType.Purchase:
                        orderTypeTranslationKey = TranslationConstants.csPurchases;
                        break;
                }

                SelectedOrderFilterOptions.Add(
                    new SelectableViewModel<OrderFilterOption>(OrderFilterOption.OrderType)
                    {
                        Title = _translationService.Translate(orderTypeTranslationKey)
                    }
                );
            }

            if (_orderFilterModel.StartDate is not null && _orderFilterModel.EndDate is not null)
            {
                if (_orderFilterModel.SelectedOrderDatePeriod is not null )
                {
                    var orderPeriodTranslationKey = string.Empty;
                    switch (_orderFilterModel.SelectedOrderDatePeriod)
                    {
                        case OrderDatePeriod.Today :
                            orderPeriodTranslationKey = TranslationConstants.csToday;
                            break;
                        case OrderDatePeriod.Month:
                            orderPeriodTranslationKey = TranslationConstants.csThisMonth;
                            break;
                        case OrderDatePeriod.Week:
                            orderPeriodTranslationKey = TranslationConstants.csThisWeek;
                            break;
                    }

                    SelectedOrderFilterOptions.Add(new SelectableViewModel<OrderFilterOption>(OrderFilterOption.OrderDatePeriod)
                    {
                        Title = _translationService.Translate(orderPeriodTranslationKey),
                    });
                }
                else
                {
                    SelectedOrderFilterOptions.Add(new SelectableViewModel<OrderFilterOption>(OrderFilterOption.OrderDatePeriod)
                    {
                        Title = $"{_orderFilterModel.StartDate?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}-{_orderFilterModel.EndDate?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}",
                    });
                }
            }
        }

        /// <summary>
        /// Resets sort, types and dates on the existing filter object, so fields not touched here,
        /// such as OrderPlacementType, are kept. It then clears the chips and reloads from page 0.
        /// </summary>
        Task ResetFilterCommandAsync()
        {
            _orderFilterModel.Asc = false;
            _orderFilterModel.OrderBy = OrderOrderField.CreatedDate;
            _orderFilterModel.ResetOrderFilterTypesToAll();
            _orderFilterModel.OrderDirection = OrderDirection.DESC;
            _orderFilterModel.ResetStartEndDate();

            SelectedOrderFilterOptions.Clear();

            IsOrderFilterApplied = false;

            return ResetPaginationAndLoadOrdersAsync();
        }

        /// <summary>
        /// Removing a chip clears only the filter part it stands for. Removing the last remaining
        /// chip escalates to a full reset, which also restores the default sorting.
        /// </summary>
        Task DeleteSelectedFilterOptionCommandAsync(SelectableViewModel<OrderFilterOption> model)
        {
            SelectedOrderFilterOptions.Remove(model);

            if (model.Model == OrderFilterOption.OrderType)
            {
                _orderFilterModel.ResetOrderFilterTypesToAll();
            }
            else if (model.Model == OrderFilterOption.OrderDatePeriod)
            {
                _orderFilterModel.ResetStartEndDate();
            }

            if (SelectedOrderFilterOptions.Count == 0)
            {
                return ResetFilterCommandAsync();
            }

            return ResetPaginationAndLoadOrdersAsync();
        }

        Task CancellOrderCommandAsync(IOrderViewModel model)
        {
            // Runs only if the user confirms in the warning popup. On a successful status change
            // the order is removed from OrderItems only; search results are left as they are. The
            // finally block resets IsBusy even when the call throws.
            var confirmPopUpCommand = new AsyncCommand(async () =>
            {
                IsBusy = true;

                try
                {
                    var orderModel = model.GetModel<OrderModel>();
                    var status = await _ordersService.ChangeOrderStatus(orderModel.Id, OrderStatus.Cancelled);
                    if (status)
                    {
                        OrderItems.Remove(model);
                    }
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // The confirmation text is the translated template with the order's Name substituted;
            // the empty strings and the null fill the popup's remaining arguments.
            return _navigationService.ShowWarningPopUpAsync(
                string.Format(_translationService.Translate(TranslationConstants.csWouldYouLikeToMarkOrderAsCancelled), model.Name),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                confirmPopUpCommand,
                null,
                WarningPopUpType.WarningConfirmation);
        }

        /// <summary>
        /// Picks the view model by the order's Type and casts the model to the matching class. A
        /// mismatched runtime class fails at the cast, and an unknown type throws explicitly.
        /// Either exception reaches the calling load's catch after its page counter has already
        /// advanced, and items added before the failure stay in the list.
        /// </summary>
        private IOrderViewModel GetOrderViewModelByOrderType(OrderModel model)
        {
            return model.Type switch
            {
                OrderType.Transfer => new TransferOrderViewModel((TransferOrderModel)model, _translationService, _userContext.Vendor.Locations, OrderPlacementType),
                OrderType.Purchase => new PurchaseOrderViewModel((PurchaseOrderModel)model, _translationService, _userContext.Vendor.Locations),
                OrderType.Sale => new SaleOrderViewModel((CustomerOrderModel)model, _translationService, _userContext.Vendor.Locations),
                _ => throw new InvalidCastException($"{nameof(model)} of type {model.Type} is not supported"),
            };
        }
        #endregion
    }
}
