/*
 * Lets the user search active products page by page and pick one to add to the order detail model
 * received through navigation. After a pick it navigates back, passing the same model along. A new
 * search clears the list and loads the first page of 20. Reaching the list threshold loads the
 * next page through a one-slot semaphore. InitializeAsync must supply the model first, since
 * search results and selection both read _model.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.API.Models.Products;
using JaltaLio.Constant.Enums.Orders;
using JaltaLio.Constant.Enums.Products;
using JaltaLio.Mobile.Application.BusinessLogic.Extensions.Orders;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Orders;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Orders;
using JaltaLio.Mobile.Presentation.Core.Collections;
using Prism.Navigation;

namespace JaltaLio.Mobile.Device.ViewModels.Orders.Common
{
    public class OrdersSelectProductPageViewModel : OrdersViewModelBase
    {
        private OrderDetailModel _model;
        /// <summary>
        /// Page size, used for the request's Offset and Take and for the threshold check.
        /// </summary>
        private readonly int _portion = 20;
        private readonly IProductsService _productService;
        /// <summary>
        /// Count of pages requested since the last reset; it advances after every request, even a
        /// null or empty one.
        /// </summary>
        private int _page;
        /// <summary>
        /// Guards only threshold-triggered loads, which run through
        /// ExecuteTaskWithSemaphoreAndIgnoreOthers.
        /// </summary>
        private readonly SemaphoreSlim _searchProductsAsyncSempahoreSlim = new SemaphoreSlim(1, 1);
        private bool _isNewOrderCreating;
        private bool _isSearchResultsEmpty;
        private bool _isEmptyProductsSuggestions;
        public OrdersSelectProductPageViewModel(IViewModelBaseFacade viewModelLocationBaseFacade,
                                                IOrdersService ordersService,
                                                IOrdersContext ordersContext,
                                                IResourcesProvider resourcesProvider,
                                                IProductsService productService,
                                                INotificationsService notificationsService)
            : base(viewModelLocationBaseFacade, ordersService, ordersContext, resourcesProvider, notificationsService)
        {
            _productService = productService;
            SearchCommand = new AsyncCommand(SearchCommandAsync);
            SelectProductCommand = new AsyncCommand<ProductOrdersViewModel>(OnSelectProductCommandAsync);
            RemainingItemsThresholdReachedCommand = new AsyncCommand(RemainingItemsThresholdReachedCommandAsync);
        }

        public ObservableRangeCollection<ProductOrdersViewModel> Products { get; set; } = new ObservableRangeCollection<ProductOrdersViewModel>();

        public ICommand SearchCommand { get; }

        public ICommand SelectProductCommand { get; }

        public ICommand RemainingItemsThresholdReachedCommand { get; }

        private string _SearchText;
        public string SearchText
        {
            get => _SearchText;
            set => SetProperty(ref _SearchText, value);
        }

        public bool IsNewOrderCreating
        {
            get => _isNewOrderCreating;
            set => SetProperty(ref _isNewOrderCreating, value);
        }

        public bool IsSearchResultsEmpty
        {
            get => _isSearchResultsEmpty;
            set => SetProperty(ref _isSearchResultsEmpty, value);
        }

        public bool IsEmptyProductsSuggestions
        {
            get => _isEmptyProductsSuggestions;
            set => SetProperty(ref _isEmptyProductsSuggestions, value);
        }

        /// <summary>
        /// Derived from the two flags and not raised by their setters, so
        /// UpdatePropertiesBySearchResults raises it explicitly.
        /// </summary>
        public bool IsSearchResultsVisible
            => !IsSearchResultsEmpty && !IsEmptyProductsSuggestions;

        public override async Task InitializeAsync(INavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            IsBusy = true;

            try
            {
                // Without a Model parameter nothing is set and _model stays null.
                if (parameters.TryGetValue(nameof(ParamKey.Model), out OrderDetailModel model))
                {
                    _model = model;
                    OrderName = model.Order.Name;
                    IsNewOrderCreating = _model.Order.IsNewOrder();
                    UpdatePropertiesBySearchResults();
                }
            }
            catch (Exception ex)
            {
                // The error is logged under the OnNavigatedTo name, and IsBusy is still cleared
                // afterwards.
                _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(OnNavigatedTo));
            }

            IsBusy = false;
        }

        protected override async Task<bool> OnBackCommandAsync(bool needPopNavigation = true)
        {
            // Sends the placement type and the possibly extended model back so the previous page
            // sees any added item.
            await _navigationService.GoBackAsync(GetNavigatedAwareParameters());
            return false;
        }

        private Task SearchCommandAsync()
            => _essentialsService.ExecuteInMainThreadAsync(async () =>
            {
                IsLoading = true;

                // Clearing the list and resetting the page makes the new search start at offset 0.
                Products.Clear();
                _page = 0;
                await SearchProductsAsync();

                IsLoading = false;

                UpdatePropertiesBySearchResults();
            });

        private void UpdatePropertiesBySearchResults()
        {
            // With blank text and no products the suggestions state shows, while text such as
            // "abc" with no hits shows the empty-results state. Both flags are false once products
            // exist.
            IsEmptyProductsSuggestions = string.IsNullOrWhiteSpace(SearchText) && Products.Empty();
            IsSearchResultsEmpty = !string.IsNullOrWhiteSpace(SearchText) && Products.Empty();
            RaisePropertyChanged(nameof(IsSearchResultsVisible));
        }

        private async Task SearchProductsAndSetBusyIndicatorAsync()
        {
            IsBusy = true;
            await SearchProductsAsync();
            IsBusy = false;
        }

        private async Task SearchProductsAsync()
        {
            // Blank text sends no request and leaves _page unchanged.
            if (string.IsNullOrWhiteSpace(SearchText))
                return;
            IsSearchResultsEmpty = false;

            try
            {
                // On the third page _page is 2, so Offset is 40 and Take is 20.
                var products = await _productService.SearchProductsAsync(new ProductSearchParamModel()
                {
                    Keyword = SearchText.Trim(),
                    Offset = _page * _portion,
                    Take = _portion,
                    Status = ProductStatus.Active
                });

                _page++;

                // A null result is treated as no hits and adds nothing to the list.
                if (products is null)
                {
                    IsSearchResultsEmpty = true;
                    return;
                }

                IsSearchResultsEmpty = !products.Any();
                // Each result is wrapped with the current placement type and the order's type,
                // appending to any earlier pages.
                Products.AddRange(
                    products.Select(x => new ProductOrdersViewModel(x.ToModel(1), OrderPlacementType, _model.Order.Type)));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, LoggingMessages.Error.csErrorOccuredDuringOperation, nameof(SearchCommandAsync));
            }
        }

        /// <summary>
        /// assign a product and navigate to backward
        /// </summary>
        private Task OnSelectProductCommandAsync(ProductOrdersViewModel model)
        {
            // The selected event fires before the duplicate check, so it is raised even when the
            // product is already in the order.
            model.RaiseSelectedEvent();

            // prevent duplicates selected items
            if (_model.OrderItems.Any(x => x.ProductId == model.Model.ProductId))
                return BackCommand.ExecuteAsync();

            // Reached only for a product not yet in the order; it joins the shared OrderItems list
            // with quantity 1, replacing any quantity on the search result.
            model.Model.Quantity = 1;
            _model.OrderItems.Add(model.Model);
            return BackCommand.ExecuteAsync();
        }

        private Task RemainingItemsThresholdReachedCommandAsync()
        {
            // Loads more only while every page came back full; for example, 40 items after 2 pages
            // triggers a load, but 35 means the last page was short. The _page check stops loading
            // before the first search, when 0 equals 0.
            if (Products.Count == _portion * _page && _page != 0)
                return _searchProductsAsyncSempahoreSlim
                    .ExecuteTaskWithSemaphoreAndIgnoreOthers(SearchProductsAndSetBusyIndicatorAsync);

            return Task.CompletedTask;
        }

        private INavigationParameters GetNavigatedAwareParameters()
        {
            var parameters = new NavigationParameters();
            // Keys are the ParamKey names as strings, matching the nameof(ParamKey.Model) lookup
            // used in InitializeAsync.
            parameters.Add(ParamKey.OrderPlacementType.ToString(), OrderPlacementType);
            parameters.Add(ParamKey.Model.ToString(), _model);
            return parameters;
        }
    }
}
