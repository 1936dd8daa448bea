// Stand-in for Xamarin.Forms (not served here): item views, cells, swipe views, gestures and BindableLayout (items are not realised).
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
        public static readonly BindableProperty EmptyViewProperty = P.Make<ItemsView, object>(nameof(EmptyView));
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = P.Make<ItemsView, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility));
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = P.Make<ItemsView, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public ItemSizingStrategy ItemSizingStrategy { get; set; }
        public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) { }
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
        public static readonly IItemsLayout Horizontal = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
        public double ItemSpacing { get; set; }
    }

    public interface IItemsLayout { }

    public class CollectionView : ItemsView
    {
        public static readonly BindableProperty SelectedItemProperty = P.Make<CollectionView, object>(nameof(SelectedItem), null, BindingMode.TwoWay);
        public static readonly BindableProperty HeaderProperty = P.Make<CollectionView, object>(nameof(Header));
        public static readonly BindableProperty IsGroupedProperty = P.Make<CollectionView, bool>(nameof(IsGrouped));
        public static readonly BindableProperty GroupHeaderTemplateProperty = P.Make<CollectionView, DataTemplate>(nameof(GroupHeaderTemplate));
        public static readonly BindableProperty ItemsLayoutProperty = P.Make<CollectionView, IItemsLayout>(nameof(ItemsLayout), LinearItemsLayout.Vertical);
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty); set => SetValue(IsGroupedProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = P.Make<ListView, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty ItemTemplateProperty = P.Make<ListView, DataTemplate>(nameof(ItemTemplate));
        public static readonly BindableProperty SelectedItemProperty = P.Make<ListView, object>(nameof(SelectedItem), null, BindingMode.OneWayToSource);
        public static readonly BindableProperty HasUnevenRowsProperty = P.Make<ListView, bool>(nameof(HasUnevenRows));
        public static readonly BindableProperty IsGroupingEnabledProperty = P.Make<ListView, bool>(nameof(IsGroupingEnabled));
        public static readonly BindableProperty GroupHeaderTemplateProperty = P.Make<ListView, DataTemplate>(nameof(GroupHeaderTemplate));
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = P.Make<ListView, bool>(nameof(IsPullToRefreshEnabled));
        public static readonly BindableProperty IsRefreshingProperty = P.Make<ListView, bool>(nameof(IsRefreshing), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = P.Make<ListView, ICommand>(nameof(RefreshCommand));
        public static readonly BindableProperty HeaderProperty = P.Make<ListView, object>(nameof(Header));
        public ListView() { }
        public ListView(ListViewCachingStrategy cachingStrategy) => CachingStrategy = cachingStrategy;
        public ListViewCachingStrategy CachingStrategy { get; }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ScrolledEventArgs> Scrolled;
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = P.Make<Cell, bool>(nameof(IsEnabled), true);
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;
        public event EventHandler Tapped;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View _view;
        public View View
        {
            get => _view;
            set { this.SwapChild(_view, value); _view = value; OnPropertyChanged(); }
        }
    }

    [ContentProperty(nameof(Content))]
    public class RefreshView : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty = P.Make<RefreshView, bool>(nameof(IsRefreshing), false, BindingMode.TwoWay);
        public static readonly BindableProperty CommandProperty = P.Make<RefreshView, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = P.Make<RefreshView, object>(nameof(CommandParameter));
        public static readonly BindableProperty RefreshColorProperty = P.Make<RefreshView, Color>(nameof(RefreshColor), Color.Default);
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Color RefreshColor { get => (Color)GetValue(RefreshColorProperty); set => SetValue(RefreshColorProperty, value); }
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
        public static DataTemplateSelector GetItemTemplateSelector(BindableObject b) => (DataTemplateSelector)b.GetValue(ItemTemplateSelectorProperty);
        public static void SetItemTemplateSelector(BindableObject b, DataTemplateSelector value) => b.SetValue(ItemTemplateSelectorProperty, value);
        public static object GetEmptyView(BindableObject b) => b.GetValue(EmptyViewProperty);
        public static void SetEmptyView(BindableObject b, object value) => b.SetValue(EmptyViewProperty, value);
    }

    public interface ISwipeItem
    {
        bool IsVisible { get; set; }
        ICommand Command { get; set; }
        object CommandParameter { get; set; }
    }

    public class SwipeItems : Element, IList<ISwipeItem>
    {
        readonly List<ISwipeItem> _items = new List<ISwipeItem>();
        public SwipeItems() { }
        public SwipeItems(IEnumerable<ISwipeItem> swipeItems) => _items.AddRange(swipeItems);
        public ISwipeItem this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public void Add(ISwipeItem item) { _items.Add(item); if (item is Element e) AddLogicalChild(e); }
        public void Clear() => _items.Clear();
        public bool Contains(ISwipeItem item) => _items.Contains(item);
        public void CopyTo(ISwipeItem[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public int IndexOf(ISwipeItem item) => _items.IndexOf(item);
        public void Insert(int index, ISwipeItem item) => _items.Insert(index, item);
        public bool Remove(ISwipeItem item) => _items.Remove(item);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public IEnumerator<ISwipeItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty(nameof(Content))]
    public class SwipeItemView : ContentView, ISwipeItem
    {
        public static readonly BindableProperty CommandProperty = P.Make<SwipeItemView, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = P.Make<SwipeItemView, object>(nameof(CommandParameter));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public event EventHandler<EventArgs> Invoked;
    }

    [ContentProperty(nameof(Content))]
    public class SwipeView : ContentView
    {
        public static readonly BindableProperty LeftItemsProperty = P.Make<SwipeView, SwipeItems>(nameof(LeftItems));
        public static readonly BindableProperty RightItemsProperty = P.Make<SwipeView, SwipeItems>(nameof(RightItems));
        public SwipeItems LeftItems { get => (SwipeItems)GetValue(LeftItemsProperty); set => SetValue(LeftItemsProperty, value); }
        public SwipeItems RightItems { get => (SwipeItems)GetValue(RightItemsProperty); set => SetValue(RightItemsProperty, value); }
        public void Close(bool animated = true) { }
    }


    public sealed class SwipeGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = P.Make<SwipeGestureRecognizer, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = P.Make<SwipeGestureRecognizer, object>(nameof(CommandParameter));
        public static readonly BindableProperty DirectionProperty = P.Make<SwipeGestureRecognizer, SwipeDirection>(nameof(Direction));
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public SwipeDirection Direction { get => (SwipeDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
    }

    public class PanUpdatedEventArgs : EventArgs
    {
        public PanUpdatedEventArgs(GestureStatus type, int gestureId, double totalx, double totaly) { StatusType = type; GestureId = gestureId; TotalX = totalx; TotalY = totaly; }
        public PanUpdatedEventArgs(GestureStatus type, int gestureId) : this(type, gestureId, 0, 0) { }
        public GestureStatus StatusType { get; }
        public int GestureId { get; }
        public double TotalX { get; }
        public double TotalY { get; }
    }

    public class PanGestureRecognizer : GestureRecognizer
    {
        public event EventHandler<PanUpdatedEventArgs> PanUpdated;
    }
}
