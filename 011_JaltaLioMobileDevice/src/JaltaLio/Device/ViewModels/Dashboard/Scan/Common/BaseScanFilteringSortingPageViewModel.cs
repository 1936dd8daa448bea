/*
 * A base view model for scan pages that filters the scanned products by tag type, sorts them,
 * searches them and shows them page by page. Choosing a tag type, or opening the products panel,
 * runs OnSelectedTagTypeFilterChanged. That method filters ProductsRes through FilterProducts,
 * sorts the result and replays each product through DisplayProduct into ProductsOnScreen.
 * PaginatedProducts holds a growing prefix of ProductsOnScreen in pages of 20. Refreshes caused by
 * sorting are throttled by a one-second single-shot timer, and pagination is switched off during a
 * replay so that only one page rebuild happens at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Tags;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.LocalDb.Core.Ds;
using Prism.Navigation;
using JaltaLio.Mobile.Presentation.Core.Collections;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;
using JaltaLio.Mobile.Presentation.ViewModels.Products;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;

internal abstract class BaseScanFilteringSortingPageViewModel : BaseScanPageViewModel
{
    /// <summary>
    /// Page n shows the first 20 × n items of ProductsOnScreen, so page 3 shows up to 60.
    /// </summary>
    private const int csProductsPaginationPageSize = 20;

    private readonly ScanTagsDataService _scanTagsDataService;
    private readonly IActiveScanSessionService _activeScanSessionService;
    /// <summary>
    /// The constructor selects the first entry, NameAsc, as the default sorting.
    /// </summary>
    private readonly List<ScannedTagSortingViewModel> _sortings = new()
    {
        new(TagSortingCase.NameAsc),
        new(TagSortingCase.NameDesc),
        new(TagSortingCase.ScanTimeAsc),
        new(TagSortingCase.ScanTimeDesc),
        new(TagSortingCase.SkuAsc),
        new(TagSortingCase.SkuDesc),
        new(TagSortingCase.CountAsc),
        new(TagSortingCase.CountDesc)
    };

    private ScannedTagTypeViewModel _selectedTagTypeFilter;
    private ScannedTagSortingViewModel _selectedTagSorting;
    private bool _isProductFilterApplied;
    private bool _isProductsPanelExpanded;
    /// <summary>
    /// Rebuilds Tag objects from the EPC strings loaded in AddUnknownTag.
    /// </summary>
    private readonly TagParser _tagParser = new();
    private ObservableRangeCollection<ProductByTagViewModel> _paginatedProducts = new();
    /// <summary>
    /// Reset to 1 whenever the scanned data is cleared or the products panel is closed.
    /// </summary>
    private int _currentPaginationPage = 1;
    private string _searchText;
    private System.Timers.Timer _debounceTimer;
    /// <summary>
    /// Set when an update is requested while the debounce window is open, and consumed once when
    /// the timer elapses.
    /// </summary>
    private bool _isUpdatePending;
    /// <summary>
    /// Turned off while OnSelectedTagTypeFilterChanged replays products, because each
    /// DisplayProduct call sorts and requests a page update.
    /// </summary>
    private bool _isPaginationEnabled = true;

    public BaseScanFilteringSortingPageViewModel(
        IActiveScanSessionService activeScanSessionService,
        IViewModelBaseFacade viewModelBaseFacade) : base(viewModelBaseFacade)
    {
        _activeScanSessionService = activeScanSessionService;
        // Init is started without being awaited, so the constructor returns before the service has
        // finished initialising.
        _scanTagsDataService = new ScanTagsDataService(viewModelBaseFacade.UserContext.Vendor.Id, _logger);
        _scanTagsDataService.Init().SafeFireAndForget();

        // GetTagTypesVirtual is called from the constructor, and its first item becomes the
        // default filter, so an override must return a non-empty list or First() throws.
        TagTypeFilters = new ObservableCollection<ScannedTagTypeViewModel>(GetTagTypesVirtual());
        TagSortings = new ObservableCollection<ScannedTagSortingViewModel>(_sortings);

        OpenTagTypeFiltersPopUpCommand = new AsyncCommand(OnOpenTagTypeFiltersPopUpCommand);
        SelectTagTypeFilterCommand = new Command<ScannedTagTypes>(OnSelectTagTypeFilterCommand);
        OpenSortingPopUpCommand = new AsyncCommand(OnOpenSortingPopUpCommand);
        SelectSortingCommand = new Command<ScannedTagSortingViewModel>(OnSelectSortingCommand);
        ShowTagsPanelCommand = new Command<ProductPanelAction>(OnShowTagsPanelCommand);
        ActivateTagTypeCommand = new Command<ScannedTagTypes>(OnActivateTagTypeCommand);
        LoadMoreProductsCommand = new Command(OnLoadMoreProductsCommand);
        // Setting the filter also triggers OnSelectedTagTypeFilterChanged, which returns at once
        // while there is no current scan session.
        SelectedTagTypeFilter = TagTypeFilters.First();
        SelectedTagTypeFilter.IsSelected = true;
        SelectedTagSorting = TagSortings.First();
        SelectedTagSorting.IsSelected = true;
        SearchCommand = new Command(OnSearchCommand);

        // AutoReset is false, so each Start opens exactly one one-second window, and
        // RequestUpdatePaginatedProducts uses Enabled to tell whether that window is still open.
        _debounceTimer = new System.Timers.Timer(1000);
        _debounceTimer.Elapsed += OnDebounceTimerElapsed;
        _debounceTimer.AutoReset = false;
    }

    public ICommand OpenTagTypeFiltersPopUpCommand { get; }

    public ICommand SelectTagTypeFilterCommand { get; }

    public ICommand OpenSortingPopUpCommand { get; }

    public ICommand SelectSortingCommand { get; }

    public ICommand SearchCommand { get; }

    public ICommand ShowTagsPanelCommand { get; }

    public ICommand ActivateTagTypeCommand { get; }

    public ScannedTagTypeViewModel SelectedTagTypeFilter
    {
        get => _selectedTagTypeFilter;
        set
        {
            // Each new filter starts an asynchronous reload of the displayed products without
            // awaiting it.
            SetProperty(ref _selectedTagTypeFilter, value,
                () => OnSelectedTagTypeFilterChanged().SafeFireAndForget());
        }
    }
    
    public ObservableCollection<ScannedTagTypeViewModel> TagTypeFilters { get; set; }

    public ScannedTagSortingViewModel SelectedTagSorting
    {
        get => _selectedTagSorting;
        set => SetProperty(ref _selectedTagSorting, value);
    }

    public ObservableCollection<ScannedTagSortingViewModel> TagSortings { get; set; }

    public bool IsProductFilterApplied
    {
        get => _isProductFilterApplied;
        set => SetProperty(ref _isProductFilterApplied, value);
    }

    public string SearchText
    {
        get => _searchText;
        set => SetProperty(ref _searchText, value);
    }

    public bool IsProductsPanelExpanded
    {
        get => _isProductsPanelExpanded;
        // Opening the panel reloads the products for the current filter, while closing it empties
        // the visible page.
        set => SetProperty(ref _isProductsPanelExpanded, value, OnIsProductsPanelExpandedChanged);
    }
    
    public ObservableRangeCollection<ProductByTagViewModel> SearchResultProducts { get; private set;
    } = new();

    public ObservableRangeCollection<ProductByTagViewModel> PaginatedProducts
    {
        get => _paginatedProducts;
        set => SetProperty(ref _paginatedProducts, value);
    }
    
    public ICommand LoadMoreProductsCommand { get; }

    /// <summary>
    /// Subclasses override this to change which tag type filters are offered; the first entry is
    /// selected by default.
    /// </summary>
    protected virtual IList<ScannedTagTypeViewModel> GetTagTypesVirtual()
    {
        return new List<ScannedTagTypeViewModel>
        {
            new(ScannedTagTypes.All),
            new(ScannedTagTypes.Known),
            new(ScannedTagTypes.Filtered),
            new(ScannedTagTypes.Location),
            new(ScannedTagTypes.Tag),
            new(ScannedTagTypes.TagWithB),
            new(ScannedTagTypes.Unknown),
            new(ScannedTagTypes.NoRssi)
        };
    }

    /// <summary>
    /// Hook that lets subclasses reject products; the base class accepts every product.
    /// </summary>
    protected virtual bool IsAcceptableProduct(ProductByTagViewModel productForTag)
    {
        return true;
    }

    /// <summary>
    /// Nothing is shown while the panel is closed, while the Unknown filter is active, or when the
    /// subclass rejects the product. For All, the base display runs and then the list is re-sorted.
    /// For any other filter, the product is shown only if the current session has tags of that type
    /// for its key. For example, a count of 3 sets FilteredTagsCount to 3 on the entry already on
    /// screen, or adds the product if it is not there yet.
    /// </summary>
    protected override async Task DisplayProduct(ProductByTagViewModel productForTag)
    {
        if (!IsProductsPanelExpanded || SelectedTagTypeFilter.Model == ScannedTagTypes.Unknown ||
            !IsAcceptableProduct(productForTag))
        {
            return;
        }

        if (SelectedTagTypeFilter.Model == ScannedTagTypes.All)
        {
            await base.DisplayProduct(productForTag);
            SortDisplayedProducts();
            return;
        }

        var tagKeyCount = await _scanTagsDataService.TagKeyCountForType(_activeScanSessionService.CurrentSession.Id,
            SelectedTagTypeFilter.Model, productForTag.Product.Key);

        if (tagKeyCount <= 0)
        {
            return;
        }

        productForTag.FilteredTagsCount = tagKeyCount;

        var existPp = ProductsOnScreen.FirstOrDefault(p => p.Product.Key == productForTag.Product.Key);

        if (existPp is not null)
        {
            existPp.FilteredTagsCount = productForTag.FilteredTagsCount;
        }
        else
        {
            ProductsOnScreen.Add(productForTag);
        }

        SortDisplayedProducts();
    }

    /// <summary>
    /// The scannedTag argument is not used. Instead, the Unknown-type tags stored for the session
    /// are loaded, EPCs already present in UnrecognizedTagGroups are removed, and each remaining
    /// distinct EPC is parsed and passed to the base. For example, stored A, B, B, C with B already
    /// grouped passes A and C.
    /// </summary>
    protected override async Task AddUnknownTag(Tag scannedTag)
    {
        var knownTagFromDb = await _scanTagsDataService.GetTagsForSessionByType(_activeScanSessionService.CurrentSession.Id, ScannedTagTypes.Unknown);

        var knownEpc = knownTagFromDb.Select(ft => ft.EPC);

        var unknownEpcesFromScans = UnrecognizedTagGroups.SelectMany(tg => tg.AllTags).Select(t => t.Value).Distinct();

        var reallyUnknownEpces = knownEpc.Distinct().Except(unknownEpcesFromScans).ToList();

        foreach (var epc in reallyUnknownEpces)
        {
            await base.AddUnknownTag(_tagParser.Parse(epc));
        }
    }

    /// <summary>
    /// Does nothing when the type is not in TagTypeFilters, which can happen if a subclass leaves
    /// that type out of its list.
    /// </summary>
    protected void UpdateTagTypeCounterByType(ScannedTagTypes tagType, int newCounter)
    {
        var tagTypeVm = TagTypeFilters.FirstOrDefault(t => t.Model == tagType);

        if (tagTypeVm is not null)
        {
            tagTypeVm.TagsCount = newCounter;
        }
    }

    protected void ClearTagTypeCounters()
    {
        TagTypeFilters.ForEach(t => { t.TagsCount = 0; });
    }

    /// <summary>
    /// Also drops the paginated view and goes back to the first page, so later loads start from 20
    /// items.
    /// </summary>
    protected override void ClearScannedTagsAndProducts()
    {
        base.ClearScannedTagsAndProducts();
        PaginatedProducts.Clear();
        _currentPaginationPage = 1;
    }

    /// <summary>
    /// Works as a leading-edge throttle: the first request updates at once and opens a one-second
    /// window, and requests during that window only mark an update as pending. For example, sorts
    /// at 0 s, 0.2 s and 0.5 s cause one update at 0 s and one at about 1 s.
    /// </summary>
    private void RequestUpdatePaginatedProducts()
    {
        if (_debounceTimer.Enabled)
        {
            _isUpdatePending = true;
            return;
        }

        UpdatePaginatedProducts();
        _debounceTimer.Start();
    }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the pending check and the
    /// update are moved to the main thread.
    /// </summary>
    private void OnDebounceTimerElapsed(object sender, ElapsedEventArgs e)
    {
        _essentialsService.ExecuteInMainThread(() =>
        {
            if (_isUpdatePending)
            {
                UpdatePaginatedProducts();
                _isUpdatePending = false;
            }
        });
    }

    /// <summary>
    /// Stops once the current pages already cover all products. For example, with 45 products on
    /// page 2, 40 &lt; 45, so page 3 loads and shows 45; on page 3, 60 ≥ 45, so nothing more loads.
    /// </summary>
    private void OnLoadMoreProductsCommand()
    {
        if (IsLoading || _currentPaginationPage*csProductsPaginationPageSize >= ProductsOnScreen.Count)
        {
            return;
        }

        IsLoading = true;
        _currentPaginationPage++;
        UpdatePaginatedProducts();
        IsLoading = false;
    }

    /// <summary>
    /// Rebuilds PaginatedProducts from the current prefix of ProductsOnScreen. The prefix is copied
    /// with ToList before the main-thread call, so later changes do not affect it. An empty prefix
    /// returns early and leaves PaginatedProducts as it was. IsBusy is reset in finally, which can
    /// happen before the queued UI update runs.
    /// </summary>
    private void UpdatePaginatedProducts()
    {
        if (!_isPaginationEnabled || IsBusy)
        {
            return;
        }

        IsBusy = true;

        try
        {
            var desiredItems = ProductsOnScreen.Take(csProductsPaginationPageSize*_currentPaginationPage).ToList();

            if (!desiredItems.Any()) return;

            _essentialsService.ExecuteInMainThread(() =>
            {
                PaginatedProducts.Clear();
                PaginatedProducts.AddRange(desiredItems, NotifyCollectionChangedAction.Add);
            });
        }
        finally
        {
            IsBusy = false;
        }
    }

    private Task OnOpenTagTypeFiltersPopUpCommand()
    {
        return _navigationService.ShowTagTypesPopup(this);
    }

    /// <summary>
    /// Every filter is deselected first. If the model is not in the list, no filter stays marked as
    /// selected and SelectedTagTypeFilter keeps its old value.
    /// </summary>
    private void OnSelectTagTypeFilterCommand(ScannedTagTypes model)
    {
        TagTypeFilters.ForEach(tf => { tf.IsSelected = false; });
        var tagTypeVm = TagTypeFilters.FirstOrDefault(t => t.Model == model);

        if (tagTypeVm is not null)
        {
            tagTypeVm.IsSelected = true;
            SelectedTagTypeFilter = tagTypeVm;
        }
    }

    /// <summary>
    /// Clears the search, then filters and sorts the full product set. Screen and page are emptied
    /// before the replay, and pagination stays off until every product has been passed through
    /// DisplayProduct, so the page is rebuilt only once at the end.
    /// </summary>
    private async Task OnSelectedTagTypeFilterChanged()
    {
        if (_activeScanSessionService?.CurrentSession is null || SelectedTagTypeFilter is null)
        {
            return;
        }

        SearchText = null;
        SearchResultProducts.Clear();

        var filteredProducts = await FilterProducts();

        if (SelectedTagSorting is not null)
        {
            filteredProducts = SortProducts(filteredProducts);
        }

        ProductsOnScreen.Clear();
        PaginatedProducts.Clear();
        _isPaginationEnabled = false;

        foreach (var p in filteredProducts)
        {
            await DisplayProduct(p);
        }

        _isPaginationEnabled = true;

        UpdatePaginatedProducts();
    }

    /// <summary>
    /// For All, every product is returned and FilteredTagsCount is set to -1. For the listed stored
    /// types, the session's tags are counted per key and only products with a matching key are
    /// kept. For example, keys K1, K1, K2 give counts {K1: 2, K2: 1}. Unknown matches no case and
    /// yields an empty sequence.
    /// </summary>
    private async Task<IEnumerable<ProductByTagViewModel>> FilterProducts()
    {
        var filteredProducts = Enumerable.Empty<ProductByTagViewModel>();

        switch (SelectedTagTypeFilter.Model)
        {
            case ScannedTagTypes.All:
                ProductsRes.Values.ForEach(p => { p.FilteredTagsCount = -1; });
                filteredProducts = ProductsRes.Select(p => p.Value);
                break;
            case ScannedTagTypes.Filtered:
            case ScannedTagTypes.NoRssi:
            case ScannedTagTypes.TagWithB:
            case ScannedTagTypes.Known:
            case ScannedTagTypes.Tag:
            case ScannedTagTypes.Location:
                var tagsForSession =
                    await _scanTagsDataService.GetTagsForSessionByType(
                        _activeScanSessionService.CurrentSession.Id,
                        SelectedTagTypeFilter.Model);
                var groupedTagKeysWithCounts = tagsForSession.Select(ft => ft.Key).GroupBy(k => k)
                    .ToDictionary(k => k.Key, k => k.Count());
                filteredProducts =
                    ProductsRes.Where(pr => groupedTagKeysWithCounts.Keys.Contains(pr.Key))
                        .Select(f => f.Value);
                filteredProducts.ForEach(p =>
                {
                    p.FilteredTagsCount = groupedTagKeysWithCounts[p.Product.Key];
                });
                break;
        }

        return filteredProducts;
    }

    private Task OnOpenSortingPopUpCommand()
    {
        return _navigationService.ShowTagSortingPopup(this);
    }

    /// <summary>
    /// Only entries whose Model equals the chosen one stay marked as selected, so exactly one
    /// sorting shows as active when the model is in the list.
    /// </summary>
    private void OnSelectSortingCommand(ScannedTagSortingViewModel model)
    {
        TagSortings.ForEach(tf => { tf.IsSelected = tf.Model == model.Model; });
        SelectedTagSorting = model;
        SortDisplayedProducts();
    }

    /// <summary>
    /// Sorts ProductsOnScreen in place. A null or unmatched sorting leaves the order as it is, but
    /// a page update is still requested.
    /// </summary>
    private void SortDisplayedProducts()
    {
        switch (SelectedTagSorting?.Model)
        {
            case TagSortingCase.NameAsc:
                ProductsOnScreen.SortObservableCollection(p => p.Product.Title);
                break;
            case TagSortingCase.NameDesc:
                ProductsOnScreen.SortObservableCollection(p => p.Product.Title, SortingOrder.Descending);
                break;
            case TagSortingCase.ScanTimeAsc:
                ProductsOnScreen.SortObservableCollection(p => p.LastScannedTime);
                break;
            case TagSortingCase.ScanTimeDesc:
                ProductsOnScreen.SortObservableCollection(p => p.LastScannedTime, SortingOrder.Descending);
                break;
            case TagSortingCase.SkuAsc:
                ProductsOnScreen.SortObservableCollection(p => p.Product.Sku);
                break;
            case TagSortingCase.SkuDesc:
                ProductsOnScreen.SortObservableCollection(p => p.Product.Sku, SortingOrder.Descending);
                break;
            case TagSortingCase.CountAsc:
                ProductsOnScreen.SortObservableCollection(p => p.Count);
                break;
            case TagSortingCase.CountDesc:
                ProductsOnScreen.SortObservableCollection(p => p.Count, SortingOrder.Descending);
                break;
        }

        RequestUpdatePaginatedProducts();
    }

    /// <summary>
    /// Applies the same orderings with LINQ to the batch before it is replayed. A null or unmatched
    /// sorting returns the input unchanged.
    /// </summary>
    private IEnumerable<ProductByTagViewModel> SortProducts(IEnumerable<ProductByTagViewModel> products)
    {
        var sortedProducts = products;

        switch (SelectedTagSorting?.Model)
        {
            case TagSortingCase.NameAsc:
                sortedProducts = products.OrderBy(pr => pr.Product.Title);
                break;
            case TagSortingCase.NameDesc:
                sortedProducts = products.OrderByDescending(pr => pr.Product.Title);
                break;
            case TagSortingCase.ScanTimeAsc:
                sortedProducts = products.OrderBy(pr => pr.LastScannedTime);
                break;
            case TagSortingCase.ScanTimeDesc:
                sortedProducts = products.OrderByDescending(pr => pr.LastScannedTime);
                break;
            case TagSortingCase.SkuAsc:
                sortedProducts = products.OrderBy(pr => pr.Product.Sku);
                break;
            case TagSortingCase.SkuDesc:
                sortedProducts = products.OrderByDescending(pr => pr.Product.Sku);
                break;
            case TagSortingCase.CountAsc:
                sortedProducts = products.OrderBy(pr => pr.Count);
                break;
            case TagSortingCase.CountDesc:
                sortedProducts = products.OrderByDescending(pr => pr.Count);
                break;
        }

        return sortedProducts;
    }

    private void OnShowTagsPanelCommand(ProductPanelAction panelAction)
    {
        switch (panelAction)
        {
            case ProductPanelAction.Open:
                IsProductsPanelExpanded = true;
                break;
            case ProductPanelAction.Close:
                IsProductsPanelExpanded = false;
                break;
        }
    }

    /// <summary>
    /// Selects the filter and then opens the panel. If the panel is already open, only the filter
    /// change reloads the products.
    /// </summary>
    private void OnActivateTagTypeCommand(ScannedTagTypes type)
    {
        OnSelectTagTypeFilterCommand(type);
        OnShowTagsPanelCommand(ProductPanelAction.Open);
    }

    private void OnIsProductsPanelExpandedChanged()
    {
        if (IsProductsPanelExpanded)
        {
            OnSelectedTagTypeFilterChanged().SafeFireAndForget();
        }
        else
        {
            PaginatedProducts.Clear();
            _currentPaginationPage = 1;
        }
    }

    /// <summary>
    /// Searches all of ProductsOnScreen, not just the visible page, matching Name or Sku
    /// case-insensitively. Blank input only clears the results. The query is lazy and is enumerated
    /// inside the main-thread action.
    /// </summary>
    private void OnSearchCommand()
    {
        if (string.IsNullOrWhiteSpace(SearchText))
        {
            SearchResultProducts.Clear();
            return;
        }

        SearchResultProducts.Clear();

        var searchResult = ProductsOnScreen.Where(p =>
            p.Product.Name.Contains(SearchText,
                StringComparison.InvariantCultureIgnoreCase) ||
            p.Product.Sku.Contains(SearchText,
                StringComparison.InvariantCultureIgnoreCase));

        _essentialsService.ExecuteInMainThread(() =>
        {
            SearchResultProducts.AddRange(searchResult, NotifyCollectionChangedAction.Add);
        });
    }
}
