// Stand-in for Xamarin.Forms (not served here): Element, VisualElement, View and the element collections that set Parent.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Element here keeps a parent and a list of logical children. Setting Parent copies the
    /// parent's BindingContext down and reapplies bindings, while ElementCollection and the gesture
    /// list turn adds and removes into logical-child changes. Behaviors and Triggers get the
    /// owner's BindingContext and are attached to it. VisualElement and View only store values,
    /// with none of the layout or rendering that Xamarin.Forms performs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) => Name = name;
        public string Name { get; }
    }

    public abstract class Element : BindableObject
    {
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));

        Element _parent;
        readonly List<Element> _logicalChildren = new List<Element>();
        IList<Effect> _effects;

        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get; set; }
        public IList<Effect> Effects => _effects ?? (_effects = new ObservableCollection<Effect>());
        internal IReadOnlyList<Element> LogicalChildrenInternal => _logicalChildren;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                _parent = value;
                if (value != null) SetInheritedBindingContext(this, value.BindingContext);
                ApplyBindings();
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }

        protected virtual void OnParentSet() { }

        internal void AddLogicalChild(Element child)
        {
            if (child == null || _logicalChildren.Contains(child)) return;
            _logicalChildren.Add(child);
            child.Parent = this;
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null || !_logicalChildren.Remove(child)) return;
            if (child.Parent == this) child.Parent = null;
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in _logicalChildren.ToList()) SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e._parent)
                if (Internals.NameScope.GetNameScope(e) is Internals.INameScope scope) return scope.FindByName(name);
            return null;
        }
    }

    /// Collection whose items become logical children of an owner element.
    public class ElementCollection<T> : ObservableCollection<T> where T : Element
    {
        readonly Element _owner;
        public ElementCollection(Element owner) => _owner = owner;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (Element item in e.OldItems) _owner.RemoveLogicalChild(item);
            if (e.NewItems != null) foreach (Element item in e.NewItems) _owner.AddLogicalChild(item);
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            foreach (var item in this.ToList()) _owner.RemoveLogicalChild(item);
            base.ClearItems();
        }
    }

    public abstract class NavigableElement : Element
    {
        public INavigation Navigation => NavigationFor(this);

        internal static INavigation NavigationFor(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is NavigationPage nav) return nav.NavigationImpl;
            return Application.Current?.ModalNavigation ?? new NavigationImpl(null);
        }
    }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement));
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement));
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(VisualElement), -1d);

        ResourceDictionary _resources;
        IList<Behavior> _behaviors;
        IList<TriggerBase> _triggers;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);
        /// <summary>
        /// X and Y are always 0 here, unlike Xamarin.Forms, where Bounds holds the position
        /// assigned by layout.
        /// </summary>
        public Rectangle Bounds => new Rectangle(0, 0, Width, Height);

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        public IList<Behavior> Behaviors => _behaviors ?? (_behaviors = new AttachedCollection<Behavior>(this));
        public IList<TriggerBase> Triggers => _triggers ?? (_triggers = new AttachedCollection<TriggerBase>(this));

        /// <summary>
        /// This only sets IsFocused and returns true. Xamarin.Forms asks the platform for focus,
        /// returns whether that worked and raises Focused, and its Unfocus raises Unfocused;
        /// neither event is raised here.
        /// </summary>
        public bool Focus()
        {
            SetValue(IsFocusedProperty, true);
            return true;
        }

        public void Unfocus() => SetValue(IsFocusedProperty, false);

        protected override void OnBindingContextChanged()
        {
            if (_behaviors != null) foreach (var b in _behaviors) SetInheritedBindingContext(b, BindingContext);
            if (_triggers != null) foreach (var t in _triggers) SetInheritedBindingContext(t, BindingContext);
            base.OnBindingContextChanged();
        }

        sealed class AttachedCollection<T> : ObservableCollection<T> where T : BindableObject, IAttachedObject
        {
            readonly VisualElement _owner;
            public AttachedCollection(VisualElement owner) => _owner = owner;

            protected override void InsertItem(int index, T item)
            {
                base.InsertItem(index, item);
                SetInheritedBindingContext(item, _owner.BindingContext);
                item.AttachTo(_owner);
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                item.DetachFrom(_owner);
            }

            protected override void ClearItems()
            {
                foreach (var item in this.ToList()) item.DetachFrom(_owner);
                base.ClearItems();
            }
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        ObservableCollection<IGestureRecognizer> _gestures;

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers
        {
            get
            {
                if (_gestures != null) return _gestures;
                _gestures = new ObservableCollection<IGestureRecognizer>();
                _gestures.CollectionChanged += (s, e) =>
                {
                    if (e.NewItems != null) foreach (var g in e.NewItems.OfType<Element>()) AddLogicalChild(g);
                    if (e.OldItems != null) foreach (var g in e.OldItems.OfType<Element>()) RemoveLogicalChild(g);
                };
                return _gestures;
            }
        }
    }
}
