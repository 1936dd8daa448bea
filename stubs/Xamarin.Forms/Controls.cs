// Stand-in for Xamarin.Forms (not served here): the controls, as bindable property holders with no drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// The Xamarin.Forms controls here only hold bindable properties created through P.Make, with
    /// no measuring, rendering or platform renderer behind them, unlike Xamarin.Forms.
    /// Property-change callbacks are their only logic, raising TextChanged, CheckedChanged and
    /// ValueChanged or swapping a ScrollView's child.
    /// </summary>
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    /// <summary>
    /// TextAlignment, LineBreakMode and ReturnType list fewer members than Xamarin.Forms, so their
    /// numbers can differ from it: LineBreakMode.WordWrap is 0 here but 1 in Xamarin.Forms, where
    /// NoWrap comes first.
    /// </summary>
    public enum TextAlignment { Start, Center }
    public enum LineBreakMode { WordWrap, TailTruncation }
    [Flags] public enum TextDecorations { None = 0, Underline = 1 }
    public enum ReturnType { Default, Done, Search, Send }
    public enum ClearButtonVisibility { Never, WhileEditing }
    public enum Aspect { AspectFit, AspectFill }
    public enum ScrollOrientation { Vertical }
    public enum ScrollBarVisibility { Default, Never }
    public enum ScrollToPosition { MakeVisible }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum ItemsLayoutOrientation { Vertical }
    public enum ItemSizingStrategy { MeasureAllItems, MeasureFirstItem }
    public enum SwipeDirection { Right = 1, Left = 2 }
    public enum GestureStatus { Started = 0, Running = 1, Completed = 2, Canceled = 3 }

    static class P
    {
        internal static BindableProperty Make<TOwner, TValue>(string name, object defaultValue = null, BindingMode mode = BindingMode.OneWay,
            BindableProperty.BindingPropertyChangedDelegate changed = null)
            => BindableProperty.Create(name, typeof(TValue), typeof(TOwner), defaultValue, mode, propertyChanged: changed);
    }

    [ContentProperty(nameof(Text))]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = P.Make<Label, string>(nameof(Text));
        public static readonly BindableProperty FormattedTextProperty = P.Make<Label, FormattedString>(nameof(FormattedText));
        public static readonly BindableProperty TextColorProperty = P.Make<Label, Color>(nameof(TextColor), Color.Default);
        public static readonly BindableProperty FontSizeProperty = P.Make<Label, double>(nameof(FontSize), 14d);
        public static readonly BindableProperty FontAttributesProperty = P.Make<Label, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = P.Make<Label, TextAlignment>(nameof(HorizontalTextAlignment));
        public static readonly BindableProperty VerticalTextAlignmentProperty = P.Make<Label, TextAlignment>(nameof(VerticalTextAlignment));
        public static readonly BindableProperty LineBreakModeProperty = P.Make<Label, LineBreakMode>(nameof(LineBreakMode), LineBreakMode.WordWrap);
        public static readonly BindableProperty MaxLinesProperty = P.Make<Label, int>(nameof(MaxLines), -1);
        public static readonly BindableProperty TextDecorationsProperty = P.Make<Label, TextDecorations>(nameof(TextDecorations));
        public static readonly BindableProperty PaddingProperty = P.Make<Label, Thickness>(nameof(Padding));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    [ContentProperty(nameof(Spans))]
    public class FormattedString : Element
    {
        public IList<Span> Spans { get; } = new List<Span>();
        public override string ToString() => string.Concat(System.Linq.Enumerable.Select(Spans, s => s.Text));
    }

    [ContentProperty(nameof(Text))]
    public class Span : Element
    {
        public static readonly BindableProperty TextProperty = P.Make<Span, string>(nameof(Text), "");
        public static readonly BindableProperty TextColorProperty = P.Make<Span, Color>(nameof(TextColor), Color.Default);
        public static readonly BindableProperty StyleProperty = P.Make<Span, Style>(nameof(Style));
        public static readonly BindableProperty FontSizeProperty = P.Make<Span, double>(nameof(FontSize), 14d);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    }

    public class Button : View
    {
        public static readonly BindableProperty CommandProperty = P.Make<Button, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = P.Make<Button, object>(nameof(CommandParameter));
        public static readonly BindableProperty TextProperty = P.Make<Button, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = P.Make<Button, Color>(nameof(TextColor), Color.Default);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public event EventHandler Clicked;
        /// <summary>
        /// This only raises Clicked. In Xamarin.Forms a click also runs Command with
        /// CommandParameter and is ignored while the button is disabled, whereas here Command never
        /// runs and IsEnabled is not checked.
        /// </summary>
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = P.Make<ImageButton, ImageSource>(nameof(Source));
        public static readonly BindableProperty PaddingProperty = P.Make<ImageButton, Thickness>(nameof(Padding));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public event EventHandler Clicked;
        /// <summary>
        /// As with Button here, only Clicked is raised and IsEnabled is not checked.
        /// </summary>
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = P.Make<Image, ImageSource>(nameof(Source));
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public abstract class InputView : View
    {
        public static readonly BindableProperty TextProperty = P.Make<InputView, string>(nameof(Text), null, BindingMode.TwoWay,
            (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty KeyboardProperty = P.Make<InputView, Keyboard>(nameof(Keyboard), Keyboard.Default);
        public static readonly BindableProperty PlaceholderProperty = P.Make<InputView, string>(nameof(Placeholder));
        public static readonly BindableProperty MaxLengthProperty = P.Make<InputView, int>(nameof(MaxLength), int.MaxValue);
        public static readonly BindableProperty FontSizeProperty = P.Make<InputView, double>(nameof(FontSize), 14d);
        public static readonly BindableProperty FontFamilyProperty = P.Make<InputView, string>(nameof(FontFamily));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = P.Make<Entry, bool>(nameof(IsPassword));
        public static readonly BindableProperty ReturnTypeProperty = P.Make<Entry, ReturnType>(nameof(ReturnType));
        /// <summary>
        /// This is only stored and nothing here runs it, whereas Xamarin.Forms runs it when the
        /// user completes the entry.
        /// </summary>
        public static readonly BindableProperty ReturnCommandProperty = P.Make<Entry, ICommand>(nameof(ReturnCommand));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = P.Make<Entry, TextAlignment>(nameof(HorizontalTextAlignment));
        public static readonly BindableProperty ClearButtonVisibilityProperty = P.Make<Entry, ClearButtonVisibility>(nameof(ClearButtonVisibility));
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public ClearButtonVisibility ClearButtonVisibility { get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty); set => SetValue(ClearButtonVisibilityProperty, value); }
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool value) => Value = value;
        public bool Value { get; }
    }

    public class CheckBox : View
    {
        /// <summary>
        /// Changing IsChecked raises no event in this stub, unlike the Xamarin.Forms CheckBox,
        /// which raises CheckedChanged.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = P.Make<CheckBox, bool>(nameof(IsChecked), false, BindingMode.TwoWay);
        public static readonly BindableProperty ColorProperty = P.Make<CheckBox, Color>(nameof(Color), Color.Default);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class Switch : View
    {
        /// <summary>
        /// Changing IsToggled raises no event here, unlike the Xamarin.Forms Switch, which raises
        /// Toggled.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = P.Make<Switch, bool>(nameof(IsToggled), false, BindingMode.TwoWay);
        public static readonly BindableProperty ThumbColorProperty = P.Make<Switch, Color>(nameof(ThumbColor), Color.Default);
        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
    }

    public class RadioButton : TemplatedView
    {
        public static readonly BindableProperty IsCheckedProperty = P.Make<RadioButton, bool>(nameof(IsChecked), false, BindingMode.TwoWay,
            (b, o, n) => ((RadioButton)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)));
        public static readonly BindableProperty ContentProperty = P.Make<RadioButton, object>(nameof(Content));
        /// <summary>
        /// GroupName is only stored here, so checking one RadioButton does not uncheck the others
        /// in its group as Xamarin.Forms does.
        /// </summary>
        public static readonly BindableProperty GroupNameProperty = P.Make<RadioButton, string>(nameof(GroupName));
        public static readonly BindableProperty FontSizeProperty = P.Make<RadioButton, double>(nameof(FontSize), 14d);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public string GroupName { get => (string)GetValue(GroupNameProperty); set => SetValue(GroupNameProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
    }

    public class DatePicker : View
    {
        /// <summary>
        /// The default Date is DateTime.Today read once when the class initializes, and Date is not
        /// kept between MinimumDate and MaximumDate. Xamarin.Forms computes today for each instance
        /// and coerces Date into that range.
        /// </summary>
        public static readonly BindableProperty DateProperty = P.Make<DatePicker, DateTime>(nameof(Date), DateTime.Today, BindingMode.TwoWay);
        public static readonly BindableProperty MinimumDateProperty = P.Make<DatePicker, DateTime>(nameof(MinimumDate), new DateTime(1900, 1, 1));
        public static readonly BindableProperty MaximumDateProperty = P.Make<DatePicker, DateTime>(nameof(MaximumDate), new DateTime(2100, 12, 31));
        public static readonly BindableProperty FormatProperty = P.Make<DatePicker, string>(nameof(Format), "d");
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = P.Make<Picker, string>(nameof(Title));
        public static readonly BindableProperty ItemsSourceProperty = P.Make<Picker, IList>(nameof(ItemsSource));
        public static readonly BindableProperty SelectedItemProperty = P.Make<Picker, object>(nameof(SelectedItem), null, BindingMode.TwoWay);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public BindingBase ItemDisplayBinding { get; set; }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = P.Make<ActivityIndicator, bool>(nameof(IsRunning));
        public static readonly BindableProperty ColorProperty = P.Make<ActivityIndicator, Color>(nameof(Color), Color.Default);
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = P.Make<BoxView, Color>(nameof(Color), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = P.Make<BoxView, CornerRadius>(nameof(CornerRadius));
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = P.Make<Frame, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty HasShadowProperty = P.Make<Frame, bool>(nameof(HasShadow), true);
        public static readonly BindableProperty CornerRadiusProperty = P.Make<Frame, float>(nameof(CornerRadius), -1f);
        public Frame() => Padding = new Thickness(20);
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class ScrolledEventArgs : EventArgs
    {
        /// <summary>
        /// ScrollY has no setter, so it is always 0 here, and nothing here raises Scrolled. In
        /// Xamarin.Forms these arguments carry the real scroll position.
        /// </summary>
        public double ScrollY { get; }
    }

    [ContentProperty(nameof(Content))]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = P.Make<ScrollView, View>(nameof(Content), null, BindingMode.OneWay,
            (b, o, n) => ((Element)b).SwapChild(o as Element, n as Element));
        public static readonly BindableProperty OrientationProperty = P.Make<ScrollView, ScrollOrientation>(nameof(Orientation));
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = P.Make<ScrollView, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility));
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = P.Make<ScrollView, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility));
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public Size ContentSize { get; set; }
        public event EventHandler<ScrolledEventArgs> Scrolled;
    }
}

namespace Xamarin.Forms
{
    public class ValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// oldValue is ignored, so only NewValue is exposed, whereas Xamarin.Forms also offers
        /// OldValue.
        /// </summary>
        public ValueChangedEventArgs(double oldValue, double newValue) => NewValue = newValue;
        public double NewValue { get; }
    }

    public class Slider : View
    {
        public static readonly BindableProperty MinimumProperty = P.Make<Slider, double>(nameof(Minimum), 0d);
        public static readonly BindableProperty MaximumProperty = P.Make<Slider, double>(nameof(Maximum), 1d);
        public static readonly BindableProperty ValueProperty = P.Make<Slider, double>(nameof(Value), 0d, BindingMode.TwoWay,
            (b, o, n) => ((Slider)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)));
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        /// <summary>
        /// Clamping happens only in this setter. Through it, Value = 5 with the default range
        /// stores 1, but SetValue(ValueProperty, 5) or a binding stores 5, and changing Minimum or
        /// Maximum does not re-clamp. Xamarin.Forms coerces in all of these cases.
        /// </summary>
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, Math.Max(Minimum, Math.Min(Maximum, value))); }
        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }
}
