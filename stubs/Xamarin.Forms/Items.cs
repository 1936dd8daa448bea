// Stand-in for Xamarin.Forms (not served here): item views, view cells, swipe items, gestures and BindableLayout (items are not realised).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public abstract class ItemsView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = P.Make<ItemsView, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty ItemTemplateProperty = P.Make<ItemsView, DataTemplate>(nameof(ItemTemplate));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        /// <summary>
        /// A plain property here, not a BindableProperty as in Xamarin.Forms, so bindings and
        /// styles cannot set it.
        /// </summary>
        public ItemSizingStrategy ItemSizingStrategy { get; set; }
        /// <summary>
        /// Empty body: nothing scrolls and no scroll request is raised, unlike Xamarin.Forms, which
        /// asks the platform view to scroll.
        /// </summary>
        public void ScrollTo(object item, object group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) { }
    }


    public abstract class ItemsLayout : BindableObject, IItemsLayout
    {
        protected ItemsLayout(ItemsLayoutOrientation orientation) => Orientation = orientation;
        public ItemsLayoutOrientation Orientation { get; }
    }

    public class LinearItemsLayout : ItemsLayout
    {
        public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public static readonly IItemsLayout Vertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public double ItemSpacing { get; set; }
    }

    public interface IItemsLayout { }

    public class CollectionView : ItemsView
    {
        public static readonly BindableProperty IsGroupedProperty = P.Make<CollectionView, bool>(nameof(IsGrouped));
        public static readonly BindableProperty GroupHeaderTemplateProperty = P.Make<CollectionView, DataTemplate>(nameof(GroupHeaderTemplate));
        public static readonly BindableProperty ItemsLayoutProperty = P.Make<CollectionView, IItemsLayout>(nameof(ItemsLayout), LinearItemsLayout.Vertical);
        public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty); set => SetValue(IsGroupedProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// No constructor or setter assigns Item, so it stays null in this stub; Xamarin.Forms
        /// fills it with the tapped item.
        /// </summary>
        public object Item { get; }
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = P.Make<ListView, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty ItemTemplateProperty = P.Make<ListView, DataTemplate>(nameof(ItemTemplate));
        public static readonly BindableProperty SelectedItemProperty = P.Make<ListView, object>(nameof(SelectedItem), null, BindingMode.OneWayToSource);
        public static readonly BindableProperty HasUnevenRowsProperty = P.Make<ListView, bool>(nameof(HasUnevenRows));
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = P.Make<ListView, bool>(nameof(IsPullToRefreshEnabled));
        public static readonly BindableProperty IsRefreshingProperty = P.Make<ListView, bool>(nameof(IsRefreshing), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = P.Make<ListView, ICommand>(nameof(RefreshCommand));
        public ListView() { }
        public ListView(ListViewCachingStrategy cachingStrategy) => CachingStrategy = cachingStrategy;
        public ListViewCachingStrategy CachingStrategy { get; }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        /// Prism's EventToCommandBehavior subscribes to it by name (EventName="ItemTapped" in XAML); items are not realised, so it is never raised.
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
    }

    /// <summary>
    /// Derives from Element here, not from Cell as in Xamarin.Forms.
    /// </summary>
    [ContentProperty(nameof(View))]
    public class ViewCell : Element
    {
        View _view;
        public View View
        {
            get => _view;
            // No equality check here: assigning the same view again removes and re-adds it as a
            // logical child and raises PropertyChanged, where Xamarin.Forms returns early.
            set { this.SwapChild(_view, value); _view = value; OnPropertyChanged(); }
        }
    }

    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(Layout<View>), null);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(Layout<View>), null);
        public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(Layout<View>), null);
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(Layout<View>), null);
        public static IEnumerable GetItemsSource(BindableObject b) => (IEnumerable)b.GetValue(ItemsSourceProperty);
        public static void SetItemsSource(BindableObject b, IEnumerable value) => b.SetValue(ItemsSourceProperty, value);
        public static DataTemplate GetItemTemplate(BindableObject b) => (DataTemplate)b.GetValue(ItemTemplateProperty);
        public static void SetItemTemplate(BindableObject b, DataTemplate value) => b.SetValue(ItemTemplateProperty, value);
        public static void SetItemTemplateSelector(BindableObject b, DataTemplateSelector value) => b.SetValue(ItemTemplateSelectorProperty, value);
        public static void SetEmptyView(BindableObject b, object value) => b.SetValue(EmptyViewProperty, value);
    }

    public interface ISwipeItem
    {
        ICommand Command { get; set; }
    }

    /// <summary>
    /// Only Add and enumeration here; the Xamarin.Forms SwipeItems is a full list with removal,
    /// indexing, Mode and change notifications.
    /// </summary>
    public class SwipeItems : Element, IEnumerable<ISwipeItem>
    {
        readonly List<ISwipeItem> _items = new List<ISwipeItem>();
        public SwipeItems() { }
        public void Add(ISwipeItem item) { _items.Add(item); if (item is Element e) AddLogicalChild(e); }
        public IEnumerator<ISwipeItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty(nameof(Content))]
    public class SwipeItemView : ContentView, ISwipeItem
    {
        public static readonly BindableProperty CommandProperty = P.Make<SwipeItemView, ICommand>(nameof(Command));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    }


    public sealed class SwipeGestureRecognizer : Element, IGestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = P.Make<SwipeGestureRecognizer, ICommand>(nameof(Command));
        public static readonly BindableProperty DirectionProperty = P.Make<SwipeGestureRecognizer, SwipeDirection>(nameof(Direction));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public SwipeDirection Direction { get => (SwipeDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
    }

    public class PanUpdatedEventArgs : EventArgs
    {
        public GestureStatus StatusType { get; }
        public double TotalX { get; }
    }

    public class PanGestureRecognizer : Element, IGestureRecognizer
    {
        /// <summary>
        /// Nothing ever raises PanUpdated here, as only this class could; in Xamarin.Forms the
        /// platform raises it during a pan.
        /// </summary>
        public event EventHandler<PanUpdatedEventArgs> PanUpdated;
    }
}
