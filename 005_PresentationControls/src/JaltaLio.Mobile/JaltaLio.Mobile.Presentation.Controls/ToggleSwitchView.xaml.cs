/*
 * Wraps a switch and two labels in a Frame and recolors them from bindable color properties
 * according to the toggled state. Whenever IsToggled or one of the three colors changes,
 * OnPropertyChanged calls UpdateStates. That method paints the thumb and the active label with the
 * color for the current state and leaves the inactive label in DefaultColor. The constructor
 * applies the untoggled colors once after the markup loads. The two text properties are stored but
 * not read here.
 */
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class ToggleSwitchView : Frame
    {
        public static readonly BindableProperty ToggleOffTextProperty = BindableProperty.Create(
            nameof(ToggleOffText),
            typeof(string),
            typeof(ToggleSwitchView),
            default(string),
            BindingMode.OneWay
            );

        public static readonly BindableProperty ToggleOnTextProperty = BindableProperty.Create(
            nameof(ToggleOnText),
            typeof(string),
            typeof(ToggleSwitchView),
            default(string),
            BindingMode.OneWay
            );

        /// <summary>
        /// TwoWay, so a change made through the layout's bindings can flow back to the bound
        /// source; every change also repaints through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(
            nameof(IsToggled),
            typeof(bool),
            typeof(ToggleSwitchView),
            false,
            BindingMode.TwoWay
            );

        public static readonly BindableProperty ToggledOnColorProperty = BindableProperty.Create(
            nameof(ToggledOnColor),
            typeof(Color),
            typeof(ToggleSwitchView),
            null,
            BindingMode.OneWay
            );

        public static readonly BindableProperty ToggledOffColorProperty = BindableProperty.Create(
            nameof(ToggledOffColor),
            typeof(Color),
            typeof(ToggleSwitchView),
            null,
            BindingMode.OneWay
            );

        public static readonly BindableProperty DefaultColorProperty = BindableProperty.Create(
            nameof(DefaultColor),
            typeof(Color),
            typeof(ToggleSwitchView),
            null,
            BindingMode.OneWay
            );

        public ToggleSwitchView()
        {
            InitializeComponent();

            // Passes false rather than reading IsToggled, since IsToggled still holds its default
            // of false here; a property left at its default raises no change, so without this call
            // the thumb and labels would keep the markup's colors.
            UpdateStates(false);
        }

        public string ToggleOffText
        {
            get => (string)GetValue(ToggleOffTextProperty);
            set => SetValue(ToggleOffTextProperty, value);
        }

        public string ToggleOnText
        {
            get => (string)GetValue(ToggleOnTextProperty);
            set => SetValue(ToggleOnTextProperty, value);
        }

        public bool IsToggled
        {
            get => (bool)GetValue(IsToggledProperty);
            set => SetValue(IsToggledProperty, value);
        }

        public Color ToggledOnColor
        {
            get => (Color)GetValue(ToggledOnColorProperty);
            set => SetValue(ToggledOnColorProperty, value);
        }

        public Color ToggledOffColor
        {
            get => (Color)GetValue(ToggledOffColorProperty);
            set => SetValue(ToggledOffColorProperty, value);
        }

        public Color DefaultColor
        {
            get => (Color)GetValue(DefaultColorProperty);
            set => SetValue(DefaultColorProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only these four properties trigger a repaint, always using the current IsToggled;
            // changes to the two texts or any other property do nothing extra.
            if (propertyName == IsToggledProperty.PropertyName ||
                propertyName == ToggledOnColorProperty.PropertyName ||
                propertyName == ToggledOffColorProperty.PropertyName ||
                propertyName == DefaultColorProperty.PropertyName)
                UpdateStates(IsToggled);
        }

        /// <summary>
        /// Example: with ToggledOnColor green, ToggledOffColor red and DefaultColor gray, the
        /// toggled state gives a green thumb and on-label with a gray off-label. The untoggled
        /// state gives a red thumb and off-label with a gray on-label. ToggleSwitch, ToggleOnLabel
        /// and ToggleOffLabel are named elements from the markup.
        /// </summary>
        private void UpdateStates(bool isToggled)
        {
            if (isToggled)
            {
                ToggleSwitch.ThumbColor = ToggledOnColor;
                ToggleOnLabel.TextColor = ToggledOnColor;
                ToggleOffLabel.TextColor = DefaultColor;
            }
            else
            {
                ToggleSwitch.ThumbColor = ToggledOffColor;
                ToggleOnLabel.TextColor = DefaultColor;
                ToggleOffLabel.TextColor = ToggledOffColor;
            }
        }
    }
}
