/*
 * Tracks the set of tag strings collected for one product and derives a displayed count from them.
 * Count is the tag count times the product's ItemsPerTag. A FilteredTagsCount of zero or more
 * replaces the real tag count. Every change to the tags or the filter raises PropertyChanged for
 * Count so bindings refresh.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JaltaLio.Common;

namespace JaltaLio.Mobile.Presentation.ViewModels.Products;

[DebuggerDisplay("{Product.Name},TagsCount:{Tags.Count}")]
public class ProductByTagViewModel :
    ProductViewModel
{
    public ProductByTagViewModel() : base()
    {
        _tags = new();
    }

    private ConcurrentHashSet<string> _tags;
    public ConcurrentHashSet<string> Tags
    {
        get => _tags;
        set
        {
            _tags = value;
            // Replacing the set notifies only Count, not Tags itself.
            RaisePropertyChanged(nameof(Count));
        }
    }

    /// <summary>
    /// -1 means no filter; any value of 0 or more overrides Tags.Count, including 0.
    /// </summary>
    private int _filteredTagsCount = -1;
    public int FilteredTagsCount
    {
        get => _filteredTagsCount;
        set
        {
            SetProperty(ref _filteredTagsCount, value);
            RaisePropertyChanged(nameof(Count));
        }
    }

    protected int TagsCount
    {
        get
        {
            if (FilteredTagsCount > -1)
                return FilteredTagsCount;

            return Tags.Count;
        }
    }

    protected int ItemsCount
    {
        get
        {
            // Example: 3 tags with ItemsPerTag 4 gives 12; with no product the multiplier is 1,
            // giving 3.
            return TagsCount * (Product?.ItemsPerTag ?? 1);
        }
    }

    public virtual int Count => ItemsCount;

    private System.DateTime _lastScannedTime;
    public System.DateTime LastScannedTime
    {
        get => _lastScannedTime;
        set => SetProperty(ref _lastScannedTime, value);
    }

    public void AddTags(IList<string> tags)
    {
        if (tags is null || tags.Count() < 1)
            return;

        foreach (var tag in tags)
        {
            _tags.Add(tag);
        };

        RaisePropertyChanged(nameof(Count));
    }

    public void AddTag(string tag)
    {
        if (tag is null)
            return;

        _tags.Add(tag);

        RaisePropertyChanged(nameof(Count));
    }

    public void RemoveTag(string tag)
    {
        if (tag is null)
            return;

        // Count is re-raised only when the tag was actually present.
        if (_tags.Contains(tag))
        {
            _tags.Remove(tag);

            RaisePropertyChanged(nameof(Count));
        }
    }
}
