/*
 * Runs a product search screen. Typed text is debounced by a one-shot 500 ms timer, while
 * SearchCommand searches immediately, and both paths call InternalSearch, which queries the
 * products service and replaces Products and Count. Each new search cancels the previous one by
 * cancelling and replacing the shared CancellationTokenSource, so an outdated request ends quietly
 * and leaves IsBusy to the newer search. A chosen product reaches OnSelectedChanged only while an
 * active reader is connected; otherwise the selection is reset. Subclasses override SearchOnServer
 * to change the query and OnSelectedChanged to act on a selection.
 */
using Prism.Commands;
using Prism.Navigation;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Reader.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using JaltaLio.API.Models.Products;

namespace JaltaLio.Mobile.ViewModels.Base
{
    public abstract class ViewModelSearchProducts : ViewModelLocationBase
    {
        private readonly IActiveReaderFacade _activeReaderFacade;
        protected readonly IProductsService _productService;
        private readonly System.Timers.Timer _searchTimer;

        private CancellationTokenSource _cts = new CancellationTokenSource();
        private ObservableCollection<ProductModel> _products;
        private int _count;
        private string _searchText;
        private ProductModel _selected;

        public ViewModelSearchProducts(IViewModelBaseFacade viewModelBaseFacade, IProductsService productService, IActiveReaderFacade activeReaderFacade) : base(viewModelBaseFacade)
        {
            _activeReaderFacade = activeReaderFacade;
            _productService = productService;
            // AutoReset false makes the timer fire once per Start; each keystroke stops and
            // restarts it, so a search runs only after 500 ms without further typing.
            _searchTimer = new System.Timers.Timer(500)
            {
                AutoReset = false
            };
            // Elapsed is raised on a thread-pool thread and reads _searchText and the current
            // token when it fires, not when the text was typed.
            _searchTimer.Elapsed += (sender, args) => InternalSearch(_searchText, _cts.Token);
            SearchCommand = new DelegateCommand<string>(SearchExecute);
        }

        public DelegateCommand<string> SearchCommand { get; protected set; }
        public DelegateCommand<object> OpenDetailCommand { get; protected set; }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Clearing the selection when leaving and returning lets the same product be picked
            // again and still count as a change.
            Selected = null;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            Selected = null;
        }

        public int Count
        {
            get => _count;
            set => SetProperty(ref _count, value);
        }

        public ObservableCollection<ProductModel> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        public ProductModel Selected
        {
            get => _selected;
            set
            {
                if (SetProperty(ref _selected, value))
                {
                    // Not awaited, so the setter returns at once while the reader check and
                    // OnSelectedChanged continue in the background.
                    ExecuteSelectedChangedAsync(_selected).SafeFireAndForget();
                }
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                // The text is trimmed before comparison, so "abc " after "abc" is equal and does
                // not restart the search.
                if (SetProperty(ref _searchText, value?.Trim()))
                {
                    // Only three or more characters start the timer; "ab" neither searches nor
                    // clears the current results.
                    if (_searchText?.Length > 2)
                    {
                        CancelCurrentSearch();
                        _searchTimer.Start();
                    }
                }
            }
        }

        protected void ClearSearchResult()
        {
            // Products may still be null before the first search, so Clear is skipped in that
            // case.
            Products?.Clear();
            Count = 0;
        }

        protected virtual Task OnSelectedChanged(ProductModel productModel)
        {
            return Task.CompletedTask;
        }

        protected virtual async Task<List<ProductModel>> SearchOnServer(string keyword, CancellationToken cancellationToken = default)
        {
            // Asks for the first page of at most 200 matches for the current vendor and session,
            // trimming again because SearchCommand passes its keyword untrimmed.
            return (await _productService.SearchProductsAsync(new ProductSearchParamModel
            {
                SessionId = _applicationPreferences.SessionId,
                LaunchSessionId = _applicationPreferences.LaunchSessionId,
                Keyword = keyword.Trim(),
                VendorId = _userContext.Vendor.Id,
                Offset = 0,
                Take = 200
            }, cancellationToken)).ToList();
        }

        /// <summary>
        /// An explicit search stops any pending debounce and cancels the request in flight before
        /// starting its own.
        /// </summary>
        private void SearchExecute(string keyword)
        {
            CancelCurrentSearch();
            InternalSearch(keyword, _cts.Token);
        }

        /// <summary>
        /// Nothing awaits this method, so every failure is handled inside it rather than passed
        /// back to the caller.
        /// </summary>
        private async void InternalSearch(string keyword, CancellationToken cancellationToken = default)
        {
            try
            {
                IsBusy = true;
                var products = await SearchOnServer(keyword, cancellationToken);
                // A null result clears the existing list, while an empty result replaces it with
                // an empty collection; both paths leave Count matching what is shown.
                if (products != null)
                {
                    Products = new ObservableCollection<ProductModel>(products);
                    Count = Products.Count;
                }
                else
                {
                    ClearSearchResult();
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                // Cancellation through this search's own token is caught silently above; any other
                // error, including a cancellation from elsewhere, shows the alert and is logged.
                _alertService.Show("Unexpected search error");
                _logger.LogError(LoggingMessages.Error.csErrorDuringSearch, ex, nameof(InternalSearch));
            }
            finally
            {
                // A cancelled search leaves IsBusy alone because the search that replaced it has
                // already set it to true; only the latest search clears it.
                if (!cancellationToken.IsCancellationRequested)
                    IsBusy = false;
            }
        }

        private Task ExecuteSelectedChangedAsync(ProductModel product)
        {
            if (product == null)
            {
                return Task.CompletedTask;
            }

            // With no connected reader the selection is set back to null; that reenters the
            // setter, and this method then returns at once on the null product.
            if (!_activeReaderFacade.CheckActiveReaderConnectionAndShowAlertIfNoAny())
            {
                Selected = null;
                return Task.CompletedTask;
            }

            return OnSelectedChanged(product);
        }

        private void CancelCurrentSearch()
        {
            // The order matters: the pending timer is stopped, the old token is cancelled, and a
            // fresh source is created so the next search does not start already cancelled.
            _searchTimer.Stop();
            _cts.Cancel();
            _cts = new CancellationTokenSource();
        }
    }
}
