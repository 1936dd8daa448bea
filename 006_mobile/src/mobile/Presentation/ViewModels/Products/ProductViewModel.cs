/*
 * Presents one product. Assigning Product copies its fields into display properties through
 * OnProductUpdated, which also decides which of the color, size and weight labels show and how
 * wide each is. The parameterless constructor takes both services from Prism's ContainerLocator,
 * so the container must be ready before any instance is built. ScanProductByTagViewModel, at the
 * end, reports the bare tag count instead of multiplying it by items per tag.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Products;
using JaltaLio.Mobile.Application.Core.Models.Products;
using JaltaLio.Mobile.Presentation.ViewModels.Bases;

namespace JaltaLio.Mobile.Presentation.ViewModels.Products;

public class ProductViewModel : SelectableViewModel
{
    protected readonly IProductsService _productsService;
    protected readonly IApplicationPreferences _applicationPreferences;

    public ProductViewModel() : base()
    {
        _productsService =
            ContainerLocator.Current.Resolve<IProductsService>();

        _applicationPreferences =
            ContainerLocator.Current.Resolve<IApplicationPreferences>();
    }

    /// <summary>
    /// Chaining to the parameterless constructor first makes the services exist before the Product
    /// setter calls OnProductUpdated, which uses _productsService.
    /// </summary>
    public ProductViewModel(ProductModel model)
        : this()
    {
        Product = model;
    }

    private ProductModel _product;
    public ProductModel Product
    {
        get => _product;
        set
        {
            // OnProductUpdated runs only when SetProperty reports a change, and the product's Sku
            // becomes SubTitle. The product must not be null, since its Id is read right after the
            // assignment.
            if (SetProperty(ref _product, value))
                OnProductUpdated(
                    _product.Id,
                    _product.Title,
                    Product.Sku,
                    _product.Size,
                    _product.Color,
                    _product.Weight,
                    Product.ImageUrl);
        }
    }

    private string _size;
    public string Size
    {
        get => _size;
        set => SetProperty(ref _size, value);
    }

    private string _color;
    public string Color
    {
        get => _color;
        set => SetProperty(ref _color, value);
    }

    private string _weight;
    public string Weight
    {
        get => _weight;
        set => SetProperty(ref _weight, value);
    }

    private bool _isSizeVisible;
    public bool IsSizeVisible
    {
        get => _isSizeVisible;
        set => SetProperty(ref _isSizeVisible, value);
    }

    private bool _isColorVisible;
    public bool IsColorVisible
    {
        get => _isColorVisible;
        set => SetProperty(ref _isColorVisible, value);
    }

    private bool _isWeightVisible;
    public bool IsWeightVisible
    {
        get => _isWeightVisible;
        set => SetProperty(ref _isWeightVisible, value);
    }

    private bool _isColorSizeWeightVisible;
    public bool IsColorSizeWeightVisible
    {
        get => _isColorSizeWeightVisible;
        private set => SetProperty(ref _isColorSizeWeightVisible, value);
    }

    private string _imageUrl;
    public string ImageUrl
    {
        get => _imageUrl;
        set => SetProperty(ref _imageUrl, value);
    }

    private string _subTitle;
    public string SubTitle
    {
        get => _subTitle;
        set => SetProperty(ref _subTitle, value);
    }

    private double _colorWidthPercent;
    public double ColorWidthPercent
    {
        get => _colorWidthPercent;
        set => SetProperty(ref _colorWidthPercent, value);
    }

    private double _sizeWidthPercent;
    public double SizeWidthPercent
    {
        get => _sizeWidthPercent;
        set => SetProperty(ref _sizeWidthPercent, value);
    }

    private double _weightWidthPercent;
    public double WeightWidthPercent
    {
        get => _weightWidthPercent;
        set => SetProperty(ref _weightWidthPercent, value);
    }

    /// <summary>
    /// One width unit is 0.14, and each field starts at three units, 0.42.
    /// </summary>
    private const double csWidthItemPercent = (double)14 / 100;

    public int MenuHeightRequest
    {
        get
        {
            // Returns 42 when the item template options preference is on, otherwise 37; the
            // preference is read on every get.
            return _applicationPreferences
                .IsShowProductItemTemplateOptions ?
                    42 : 37;
        }
    }

    protected void OnProductUpdated(
        int productId,
        string title,
        string subTitle,
        string size,
        string color,
        string weight,
        string image = "")
    {
        Title = title;

        SubTitle = subTitle;

        Size = size;
        Color = color;
        Weight = weight;

        IsSizeVisible = !string.IsNullOrEmpty(Size);
        IsColorVisible = !string.IsNullOrEmpty(Color);
        IsWeightVisible = !string.IsNullOrEmpty(Weight);

        // Each field loses one unit for every other visible field. Example: with color and size
        // shown and weight hidden, color is 0.42-0.14=0.28, size is 0.28 and weight is
        // 0.42-0.28=0.14.
        ColorWidthPercent = csWidthItemPercent * 3;
        SizeWidthPercent = csWidthItemPercent * 3;
        WeightWidthPercent = csWidthItemPercent * 3;

        if (IsColorVisible)
        {
            SizeWidthPercent -= csWidthItemPercent;
            WeightWidthPercent -= csWidthItemPercent;
        }

        if (IsSizeVisible)
        {
            ColorWidthPercent -= csWidthItemPercent;
            WeightWidthPercent -= csWidthItemPercent;
        }

        if (IsWeightVisible)
        {
            ColorWidthPercent -= csWidthItemPercent;
            SizeWidthPercent -= csWidthItemPercent;
        }

        // True when at least one of the three fields has text.
        IsColorSizeWeightVisible =
            IsColorVisible || IsSizeVisible || IsWeightVisible;

        // An empty or omitted image falls back to the URL the products service returns for the id.
        ImageUrl = string.IsNullOrEmpty(image) ?
            _productsService.GetProductImageUrlById(productId) : image;
    }
}

/// <summary>
/// Count skips the ItemsPerTag multiplier, so 3 tags give 3 whatever the product is.
/// </summary>
public class ScanProductByTagViewModel :
    ProductByTagViewModel
{
    public override int Count => TagsCount;
}
