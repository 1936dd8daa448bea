/*
 * A Frame-based tile whose checked state flips on each tap and is exposed as a two-way bindable
 * property, so a bound view model sees every change. The other bindable properties (title,
 * subtitle, image, and border and background colors for each state) only store values. This class
 * never reads them, so any visual switch between checked and unchecked looks must come from
 * bindings in the paired markup. OnTapped has no caller in this class; it runs only when hooked up
 * as an event handler, such as from the markup loaded by InitializeComponent.
 */
using System;
using Xamarin.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Color = Xamarin.Forms.Color;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class TagTypesCheckbox : Frame
    {
        /// <summary>
        /// Default false; TwoWay means a toggle made by OnTapped flows back to a bound source
        /// without the binding having to name a mode.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked),
            typeof(bool),
            typeof(TagTypesCheckbox),
            false,
            BindingMode.TwoWay
            );

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(TagTypesCheckbox),
            string.Empty,
            BindingMode.OneWay
            );

        public static readonly BindableProperty SubtitleProperty = BindableProperty.Create(
            nameof(Subtitle),
            typeof(string),
            typeof(TagTypesCheckbox),
            string.Empty,
            BindingMode.OneWay
            );

        /// <summary>
        /// Defaults are gray for unchecked and green for checked; neither is read in this class, so
        /// choosing between them depends on the layout's bindings.
        /// </summary>
        public static readonly BindableProperty BorderColorUncheckedProperty = BindableProperty.Create(
            nameof(BorderColorUnchecked),
            typeof(Color),
            typeof(TagTypesCheckbox),
            Color.Gray,
            BindingMode.OneWay
            );

        public static readonly BindableProperty BorderColorCheckedProperty = BindableProperty.Create(
            nameof(BorderColorChecked),
            typeof(Color),
            typeof(TagTypesCheckbox),
            Color.Green,
            BindingMode.OneWay
            );

        /// <summary>
        /// Both background defaults are transparent, so unless one is set, checking the box changes
        /// no background.
        /// </summary>
        public static readonly BindableProperty BackgroundColorUncheckedProperty = BindableProperty.Create(
            nameof(BackgroundColorUnchecked),
            typeof(Color),
            typeof(TagTypesCheckbox),
            Color.Transparent,
            BindingMode.OneWay
            );

        public static readonly BindableProperty BackgroundColorCheckedProperty = BindableProperty.Create(
            nameof(BackgroundColorChecked),
            typeof(Color),
            typeof(TagTypesCheckbox),
            Color.Transparent,
            BindingMode.OneWay
            );

        /// <summary>
        /// Defaults to null, so no image is shown until a source is assigned.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            nameof(ImageSource),
            typeof(ImageSource),
            typeof(TagTypesCheckbox),
            default(ImageSource),
            BindingMode.OneWay
            );

        public TagTypesCheckbox()
        {
            // Loads the layout declared in the paired markup, including any event hookups such as
            // the one that reaches OnTapped.
            InitializeComponent();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Subtitle
        {
            get => (string)GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
        }

        public Color BorderColorUnchecked
        {
            get => (Color)GetValue(BorderColorUncheckedProperty);
            set => SetValue(BorderColorUncheckedProperty, value);
        }

        public Color BorderColorChecked
        {
            get => (Color)GetValue(BorderColorCheckedProperty);
            set => SetValue(BorderColorCheckedProperty, value);
        }

        public Color BackgroundColorUnchecked
        {
            get => (Color)GetValue(BackgroundColorUncheckedProperty);
            set => SetValue(BackgroundColorUncheckedProperty, value);
        }

        public Color BackgroundColorChecked
        {
            get => (Color)GetValue(BackgroundColorCheckedProperty);
            set => SetValue(BackgroundColorCheckedProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// Flips IsChecked on each call through the property setter, so change notifications and
        /// the two-way binding fire as usual; two quick taps end in the starting state.
        /// </summary>
        private void OnTapped(object sender, EventArgs e)
        {
            IsChecked = !IsChecked;
        }
    }
}
