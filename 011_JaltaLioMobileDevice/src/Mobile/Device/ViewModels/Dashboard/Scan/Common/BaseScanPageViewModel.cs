/*
 * Keeps the results of a scanning page: recognized products as view models keyed by product key in
 * ProductsRes, the list shown in ProductsOnScreen, and unrecognized tags grouped by grouping key.
 * FillScannedProducts sends each scan result one of two ways. A result with a product has its view
 * model found or created in ProductsRes, gets the tag and read time, and is displayed on the main
 * thread. A result without a product has its tag filed into the unknown groups. Replacing any of
 * these collections, or changing the on-screen list, recomputes IsData, and each IsData assignment
 * calls RaiseCommandsCanExecuteChanged so derived pages can refresh their commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using JaltaLio.Common;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Tags;
using JaltaLio.Mobile.Device.ViewModels.Base;
using JaltaLio.Mobile.Presentation.Core.Collections;
using JaltaLio.Mobile.Presentation.ViewModels.Products;

namespace JaltaLio.Mobile.Device.ViewModels.Dashboard.Scan.Common;

public abstract class BaseScanPageViewModel : ViewModelLocationBase
{
    private bool _isData;

    private Dictionary<string, ProductByTagViewModel> _productsRes = new();
    private int _unrecognizedTagsCount;
    private ObservableCollection<TagsGroup> _unrecognizedTagGroups = new();
    private ObservableRangeCollection<ProductByTagViewModel> _productsOnScreen = new();

    public BaseScanPageViewModel(IViewModelBaseFacade viewModelFacade)
        : base(viewModelFacade)
    {
    }

    public Dictionary<string, ProductByTagViewModel> ProductsRes
    {
        get => _productsRes;
        set
        {
            SetProperty(ref _productsRes, value);
            // IsData reflects only this dictionary at the moment of assignment, and a later
            // assignment to another collection overwrites it.
            IsData = _productsRes?.Any() == true;
        }
    }

    public ObservableRangeCollection<ProductByTagViewModel> ProductsOnScreen
    {
        get => _productsOnScreen;
        set
        {
            // Detaching from the old collection first keeps a replaced list from still driving
            // IsData through OnCollectionChanged.
            if (_productsOnScreen != null)
            {
                _productsOnScreen.CollectionChanged -= OnCollectionChanged;
            }

            SetProperty(ref _productsOnScreen, value);
            if (_productsOnScreen != null)
            {
                _productsOnScreen.CollectionChanged += OnCollectionChanged;
            }

            IsData = _productsOnScreen?.Any() == true;
        }
    }

    public bool IsData
    {
        get => _isData;
        set
        {
            SetProperty(ref _isData, value);
            // This runs on every set, even when SetProperty finds the value unchanged.
            RaiseCommandsCanExecuteChanged();
        }
    }

    public ObservableCollection<TagsGroup> UnrecognizedTagGroups
    {
        get => _unrecognizedTagGroups;
        set
        {
            SetProperty(ref _unrecognizedTagGroups, value);
            // value must be non-null, because Any() is called on it directly.
            IsData = value.Any();
        }
    }

    public int UnrecognizedTagsCount
    {
        get => _unrecognizedTagsCount;
        set
        {
            SetProperty(ref _unrecognizedTagsCount, value);
        }
    }

    protected virtual void RaiseCommandsCanExecuteChanged()
    {
    }

    protected virtual void ClearScannedTagsAndProducts()
    {
        // The dictionary and the groups are cleared in place, which goes through no setter.
        // ProductsOnScreen is replaced instead, so its setter resubscribes and ends with IsData
        // false.
        ProductsRes.Clear();
        UnrecognizedTagGroups.Clear();
        UnrecognizedTagsCount = 0;
        ProductsOnScreen = new ObservableRangeCollection<ProductByTagViewModel>();
    }

    /// <summary>
    /// The view model is built or updated on the calling thread, and only the display step is
    /// marshalled to the main thread.
    /// </summary>
    protected async Task FillScannedProducts(ProductByTagModel productByTagModel)
    {
        if (productByTagModel.Product != null)
        {
            var productForTagVM = ManageProductByTagViewModel(productByTagModel);
            await _essentialsService.ExecuteInMainThreadAsync(async () =>
            {
                await DisplayProduct(productForTagVM);
            });
        }
        else
        {
            await AddUnknownTag(productByTagModel.TagData);
        }
    }

    protected virtual Task DisplayProduct(ProductByTagViewModel productForTag)
    {
        // Entries match by Product.Key, so a product already shown is moved to the end. For
        // example, [A, B] becomes [B, A] after another read of A.
        var existProductForTag =
            ProductsOnScreen.FirstOrDefault(p => p.Product.Key == productForTag.Product.Key);

        if (existProductForTag != null)
        {
            ProductsOnScreen.Remove(existProductForTag);
        }

        ProductsOnScreen.Add(productForTag);
        return Task.CompletedTask;
    }

    protected virtual Task AddUnknownTag(Tag scannedTag)
    {
        // A tag whose Value is already in its group is ignored. UnrecognizedTagsCount is not
        // updated here.
        var existTag = UnrecognizedTagGroups.FirstOrDefault(g => g.ItemGroupTitle == scannedTag.GroupingKey);

        if (existTag != null)
        {
            var isAdded = existTag.AllTags
                .Select(t => t.Value)
                .Contains(scannedTag.Value);

            if (!isAdded)
            {
                existTag.Add(scannedTag);
            }
        }
        else
        {
            var newGroup = new TagsGroup
            {
                ItemGroupTitle = scannedTag.GroupingKey
            };
            newGroup.Add(scannedTag);

            UnrecognizedTagGroups.Add(newGroup);
        }

        return Task.CompletedTask;
    }

    private ProductByTagViewModel ManageProductByTagViewModel(ProductByTagModel productByTagModel)
    {
        // One view model is kept per product key, so different tags read for the same product
        // accumulate in it. New entries are created as ScanProductByTagViewModel.
        if (!ProductsRes.TryGetValue(productByTagModel.Product.Key, out var productByTagVM))
        {
            productByTagVM = new ScanProductByTagViewModel
            {
                Product = productByTagModel.Product,
            };
            ProductsRes.Add(productByTagModel.Product.Key, productByTagVM);
        }

        productByTagVM.AddTag(productByTagModel.TagEpc);
        productByTagVM.LastScannedTime = DateTime.UtcNow;
        return productByTagVM;
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        IsData = (_productsOnScreen?.Any() == true);
    }
}
