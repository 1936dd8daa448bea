/*
 * Extends the scan page with reading EPCs from the active reader. Navigating to the page shows a
 * loading popup and loads the vendor's products. StartScanCommand subscribes to EpcReceived and
 * starts inventory in ScanCommandMode, and leaving the page stops the scan and unsubscribes. Each
 * received EPC reaches OnTagReading, which handles one read at a time under a semaphore and runs
 * ProcessReadedTagsAsyncVirtual on the main thread. The base version of that method does nothing,
 * so derived pages build on ParseSingleReadedTag (skip repeats, parse, validate) and
 * MapParsedTagToProduct (match to a product or file as unrecognized).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Events;
using Prism.Navigation;
using JaltaLio.Common;
using JaltaLio.Common.Helpers;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Constants;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Scanning;
using JaltaLio.Mobile.Application.Core.Extensions;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Presentation.ViewModels.Products;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JaltaLio.Mobile.Reader.Interfaces;
using JaltaLio.Mobile.Reader.Models;
using System.Threading;
using System.Windows.Input;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;

public class BaseScanTagsPageViewModel : BaseScanPageViewModel, IApplicationLifecycleAware
{
    #region Fields

    protected readonly IReaderEpcReadingService _readerInventoryService;
    private readonly IVendorProductService _vendorProductService;
    protected readonly INotificationsService _notificationsService;
    private readonly ITagValidationService _tagValidationService;
    private readonly ITagReaderManager _tagReaderManager;
    /// <summary>
    /// This single-slot semaphore lets only one received EPC be handled at a time. OnTagReading
    /// releases it on both the early exit and the processing path.
    /// </summary>
    private readonly SemaphoreSlim _semaphoreSlim = new (1, 1);

    protected readonly TagParser _tagParser;

    /// <summary>
    /// Holds every raw EPC read since the last clear, valid or not, so repeats are rejected before
    /// parsing.
    /// </summary>
    protected HashSet<string> _alredyScannedEPCs = new();
    /// <summary>
    /// Holds the Value of each tag that passed validation, not the raw EPC string.
    /// </summary>
    protected HashSet<string> _applicableEPCs = new();

    private bool _isScanStarted;

    #endregion

    protected InventoryCommandMode _scanCommandMode;

    private int _tagsCount;

    protected IList<ProductModel> _products;

    public BaseScanTagsPageViewModel(
        IViewModelBaseFacade viewModelFacade,
        IReaderEpcReadingService readerInventoryService,
        IVendorProductService vendorProductService,
        TagParser tagParser,
        INotificationsService notificationsService,
        ITagValidationService tagValidationService,
        ITagReaderManager tagReaderManager)
        : base(viewModelFacade)
    {
        _readerInventoryService = readerInventoryService;
        _vendorProductService = vendorProductService;
        _tagParser = tagParser;
        _notificationsService = notificationsService;
        _tagValidationService = tagValidationService;
        _tagReaderManager = tagReaderManager;

        StartScanCommand = new AsyncCommand(StartScanCommandAsyncVirtual);
    }

    public IAsyncCommand StartScanCommand { get; }

    public bool ShowUnknownPrefixesTags
    {
        // Reads and writes _applicationPreferences directly and raises no property change
        // notification.
        get => _applicationPreferences.ShowUnknownPrefixTags;
        set => _applicationPreferences.ShowUnknownPrefixTags = value;
    }

    public bool IsScanStarted
    {
        get => _isScanStarted;
        set => SetProperty(ref _isScanStarted, value);
    }

    public int TagsCount
    {
        get => _tagsCount;
        set => SetProperty(ref _tagsCount, value);
    }

    public bool IsReaderAvailable => _tagReaderManager.ActiveReader != null;

    public virtual ScanningMode CurrentMode { get; set; }

    public InventoryCommandMode ScanCommandMode
    {
        get => _scanCommandMode;
        set
        {
            // Only a real change acts. If a reader is present and scanning is running,
            // StartScanEpcs is called again so the new mode takes effect.
            if (SetProperty(ref _scanCommandMode, value))
            {
                _logger.LogInformation(LoggingMessages.Information.csInventoryModeWasSet, _scanCommandMode);
                if (IsReaderAvailable && CurrentMode == ScanningMode.Scanning)
                {
                    _readerInventoryService.StartScanEpcs(_scanCommandMode);
                }
            }
        }
    }

    public void OnResume()
    {
        // The reader may have attached or detached while the app was asleep.
        RaisePropertyChanged(nameof(IsReaderAvailable));
    }

    public void OnSleep()
    {
    }

    /// <summary>
    /// Exceptions from the popup or the product load are logged here. If loading fails, _products
    /// stays null and OnTagReading drops every read.
    /// </summary>
    protected override async void OnInitializedByNavigatingTo(INavigationParameters parameters)
    {
        base.OnInitializedByNavigatingTo(parameters);

        try
        {
            await _navigationService.ShowDataLoadingPopup(GetDataLoadingPopUpTitle(), false);
            await OnDataSyncedAsync();
        }
        catch (Exception e)
        {
            _logger.LogError(e.Message, e, nameof(OnInitializedByNavigatingTo));
        }
    }

    public override async void OnNavigatedFrom(INavigationParameters parameters)
    {
        base.OnNavigatedFrom(parameters);

        // Setting CurrentMode to Init makes any read already queued in OnTagReading exit without
        // processing.
        await _readerInventoryService.StopScanEpcs();
        IsScanStarted = false;
        CurrentMode = ScanningMode.Init;

        _readerInventoryService.EpcReceived -= OnEpcReceived;
    }

    protected void OnEpcReceived(object? sender, TransponderArgs e)
    {
        // The read is handed off without awaiting, so this handler returns at once.
        OnTagReading(e).SafeFireAndForget();
    }

    protected virtual async Task OnDataSyncedAsync()
    {
        _products = await _vendorProductService.GetAllProductsAsync();
    }

    protected virtual Task ProcessReadedTagsAsyncVirtual(TransponderArgs epcArgs)
    {
        return Task.CompletedTask;
    }

    protected Tag? ParseSingleReadedTag(string epcValue)
    {
        var stopWatch = Stopwatch.StartNew();
        // A repeated EPC returns null before parsing. The EPC is recorded even if validation
        // fails, so an invalid tag is not checked again on later reads.
        if (_alredyScannedEPCs.Contains(epcValue)) return null;

        _alredyScannedEPCs.Add(epcValue);
        stopWatch.Stop();

        // The out value is discarded.
        var fixedTag = TagHelper.FixWrongTag(
            _userContext.Vendor.Id,
            _tagParser.Parse(epcValue),
            out _);

        // Validation uses the vendor abbreviation. Only tags that pass are recorded in
        // _applicableEPCs and returned.
        if (_tagValidationService.IsValid(fixedTag, _userContext.Vendor.Abbreviation))
        {
            _applicableEPCs.Add(fixedTag!.Value);
            return fixedTag;
        }

        return null;
    }

    protected (HashSet<ProductByTagViewModel> recognizedProducts, List<Tag> unrecognizedTags) MapParsedTagToProduct(Tag parsedTag)
    {
        var recognizedProducts = new HashSet<ProductByTagViewModel>();
        var unrecognizedTags = new List<Tag>();
        var stopWatch = Stopwatch.StartNew();
        // When no product matches, the virtual lookup appends the tag to unrecognizedTags, and the
        // else branch files that list.
        var product = GetProductByParsedTagsGroupVirtual(parsedTag, unrecognizedTags);
        if (product is not null)
        {
            var key = product.Key;
            // A product with a blank key is logged and dropped. Its tag goes into neither result
            // list.
            if (string.IsNullOrWhiteSpace(key))
            {
                _logger.LogError("Error! Product.Key is null for tag {@tag} and {@product}", parsedTag, product);
                return (recognizedProducts, unrecognizedTags);
            }

            if (!ProductsRes.TryGetValue(key, out var existProductInfo))
            {
                existProductInfo = new ProductByTagViewModel
                {
                    Product = product,
                };
                ProductsRes.Add(key, existProductInfo);
            }

            existProductInfo.AddTag(parsedTag.Value);

            // Except finds dictionary entries not yet on screen. For example, with ProductsRes {A,
            // B} and screen [A], only B is added, while A is updated in place.
            var newProducts = ProductsRes.Values.Except(ProductsOnScreen).ToList();
            ProductsOnScreen.AddRange(newProducts);
            recognizedProducts.Add(existProductInfo);
            stopWatch.Stop();
        }
        else
        {
            FillUnrecognizedTags(unrecognizedTags);
        }

        // TagsCount is refreshed on both branches.
        UpdateDisplayTagsCount();

        return (recognizedProducts, unrecognizedTags);
    }

    protected virtual ProductModel GetProductByParsedTagsGroupVirtual(Tag tag, List<Tag> unrecognizedTags)
    {
        // Takes the first product whose Key equals the tag's Key. _products must already be
        // loaded, which OnTagReading checks.
        var product = _products.FirstOrDefault(p => p.Key == tag.Key);

        if (product is null)
        {
            unrecognizedTags.Add(tag);
        }

        return product;
    }

    protected void FillUnrecognizedTags(IEnumerable<Tag> unrecognizedTags)
    {
        if (unrecognizedTags == null || !unrecognizedTags.Any())
        {
            return;
        }

        var existTags = UnrecognizedTagGroups
            .SelectMany(t => t);

        // Incoming tags whose Value is already in any group are dropped.
        var repeatedTags = existTags
            .Select(t => t.Value)
            .Intersect(unrecognizedTags.Select(t => t.Value));

        var newTags = unrecognizedTags.Where(t => !repeatedTags.Contains(t.Value));

        var groups = UnrecognizedTagGroups.ToList();

        // Tags are grouped by item number, item reference and company prefix. Each batch is then
        // merged by the GroupingKey of its first tag, so separate batches can land in one group.
        var tagsGroups = newTags.GroupBy(tag => new
        {
            tag.ItemNumber,
            tag.ItemReference,
            tag.CompanyPrefix
        });

        foreach (var tagsByTemplate in tagsGroups)
        {
            var tags = tagsByTemplate.Select(t => t);
            var groupTitle = tags.First().GroupingKey;

            var group = groups.FirstOrDefault(g => g.ItemGroupTitle == groupTitle);
            if (group != null)
            {
                // Groups already present are the same instances held by UnrecognizedTagGroups, so
                // they are extended in place.
                group.AddRange(tags);
            }
            else
            {
                var newGroup = new TagsGroup
                {
                    ItemGroupTitle = groupTitle
                };

                newGroup.AddRange(tags);
                groups.Add(newGroup);
            }
        }

        // Assigning a new collection goes through the setter, which notifies and sets IsData. The
        // count flattens all groups: groups of 2 and 3 tags give 5.
        UnrecognizedTagGroups = new ObservableCollection<TagsGroup>(groups.OrderBy(tg => tg.ItemGroupTitle));
        UnrecognizedTagsCount = UnrecognizedTagGroups.SelectMany(e => e).Count();
    }


    protected virtual Task StartScanCommandAsyncVirtual()
    {
        // Without a reader, or once scanning has started, the command does nothing, so repeated
        // taps never subscribe twice.
        if (!IsReaderAvailable)
        {
            return Task.CompletedTask;
        }

        if (IsScanStarted)
        {
            return Task.CompletedTask;
        }

        IsScanStarted = true;

        CurrentMode = ScanningMode.Scanning;

        // Subscribing before starting means reads that arrive right away are not missed.
        _readerInventoryService.EpcReceived += OnEpcReceived;
        return _readerInventoryService.StartScanEpcs(ScanCommandMode);
    }

    protected void UpdateDisplayTagsCount()
    {
        if (ProductsRes != null && ProductsRes.Any())
        {
            // Counts tags of every product in ProductsRes, including those not on screen.
            TagsCount = ProductsRes.Sum(p => p.Value.Tags.Count);
        }
        else
        {
            TagsCount = 0;
        }
    }

    protected override void CommandsHandler(enCommand command, object param)
    {
        base.CommandsHandler(command, param);

        switch (command)
        {
            case enCommand.AttachReader:
            case enCommand.DetachReader:
                RaisePropertyChanged(nameof(IsReaderAvailable));
                break;
        }
    }

    protected override void ClearScannedTagsAndProducts()
    {
        base.ClearScannedTagsAndProducts();
        // Clearing both EPC sets lets previously read tags be accepted again.
        _alredyScannedEPCs.Clear();
        _applicableEPCs.Clear();
    }

    protected void RemoveProduct(string productKey)
    {
        var existProduct = ProductsOnScreen.FirstOrDefault(x => x.Product.Key == productKey);

        if (existProduct is not null)
        {
            ProductsOnScreen.Remove(existProduct);
            // Forgetting the product's EPCs lets those tags be read and counted again.
            existProduct.Tags?.ValuesList.ForEach(x => RemoveTag(x));
        }

        if (ProductsRes.ContainsKey(productKey))
        {
            ProductsRes[productKey].Tags?.ValuesList.ForEach(x => RemoveTag(x));
            ProductsRes.Remove(productKey);
        }
    }

    protected void RemoveTagFromProduct(string productKey, string tag)
    {
        var existProduct = ProductsOnScreen.FirstOrDefault(x => x.Product.Key == productKey);
        existProduct?.RemoveTag(tag);

        if (ProductsRes.ContainsKey(productKey))
        {
            ProductsRes[productKey].RemoveTag(tag);
        }

        // The tag is forgotten from both sets even when no product held it.
        RemoveTag(tag);
    }

    protected virtual string GetDataLoadingPopUpTitle()
    {
        return _translationService.Translate(TranslationConstants.csOrderProducts);
    }

    private void RemoveTag(string tag)
    {
        if (_alredyScannedEPCs.Contains(tag))
        {
            _alredyScannedEPCs.Remove(tag);
        }

        if (_applicableEPCs.Contains(tag))
        {
            _applicableEPCs.Remove(tag);
        }
    }

    private async Task OnTagReading(TransponderArgs epcArgs)
    {
        await _semaphoreSlim.WaitAsync();

        await _essentialsService.ExecuteInMainThreadAsync(async () =>
        {
            // A read is dropped unless scanning is active, the EPC is non-empty and products are
            // loaded. This path releases the semaphore itself, because the finally below covers
            // only processing.
            if (CurrentMode != ScanningMode.Scanning
                || string.IsNullOrEmpty(epcArgs.EPC)
                || _products == null)
            {
                _semaphoreSlim.ReleaseSemaphore();
                return;
            }

            try
            {
                await ProcessReadedTagsAsyncVirtual(epcArgs);
            }
            finally
            {
                _semaphoreSlim.ReleaseSemaphore();
            }
        });
    }
}
