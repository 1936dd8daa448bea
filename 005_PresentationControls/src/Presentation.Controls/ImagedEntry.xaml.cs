/*
 * Wraps an Entry between a left and a right image button, with a BoxView underline below, and
 * exposes the settings of these inner controls as bindable properties on the Grid itself. The
 * constructor binds each inner property to one of these properties, using the control as the
 * binding source. Values set or bound on ImagedEntry therefore flow inward, and what the user
 * types flows back out through Text. Setting a right image narrows the entry to a single Grid
 * column.
 */
using Xamarin.Forms;
using System.Windows.Input;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class ImagedEntry : Grid
    {
        /// <summary>
        /// Left image source; it has no change callback, so unlike the right image it never touches
        /// the entry's column span.
        /// </summary>
        public static readonly BindableProperty LeftImageSourceProperty =
            BindableProperty.Create(nameof(LeftImageSource), typeof(ImageSource), typeof(ImagedEntry), null);

        /// <summary>
        /// Right image source; its change callback adjusts the entry's column span when a non-null
        /// image arrives.
        /// </summary>
        public static readonly BindableProperty RightImageSourceProperty =
            BindableProperty.Create(nameof(RightImageSource), typeof(ImageSource), typeof(ImagedEntry), null, propertyChanged: OnRightImageSourcePropertyChanged);

        /// <summary>
        /// Each size property is bound to two targets on its image button, the image size and the
        /// button's own size, so one value sets both.
        /// </summary>
        public static readonly BindableProperty ImageLeftHeightRequestProperty =
            BindableProperty.Create(nameof(ImageLeftHeightRequest), typeof(double), typeof(ImagedEntry), null);

        public static readonly BindableProperty ImageLeftWidthRequestProperty =
            BindableProperty.Create(nameof(ImageLeftWidthRequest), typeof(double), typeof(ImagedEntry), null);

        public static readonly BindableProperty ImageRightHeightRequestProperty =
            BindableProperty.Create(nameof(ImageRightHeightRequest), typeof(double), typeof(ImagedEntry), null);

        public static readonly BindableProperty ImageRightWidthRequestProperty =
            BindableProperty.Create(nameof(ImageRightWidthRequest), typeof(double), typeof(ImagedEntry), null);

        /// <summary>
        /// Margin for the right image inside its button; the left image has no matching property.
        /// </summary>
        public static readonly BindableProperty ImageRightMarginProperty =
            BindableProperty.Create(nameof(ImageRightMargin), typeof(Thickness), typeof(ImagedEntry), null);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(ImagedEntry));

        /// <summary>
        /// Two-way by default, so an outer binding on Text both feeds the entry and receives what
        /// the user types.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ImagedEntry), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(ImagedEntry));

        /// <summary>
        /// Command handed to the right image button through its Command property.
        /// </summary>
        public static readonly BindableProperty RightImageCommandProperty =
            BindableProperty.Create(nameof(RightImageCommand), typeof(ICommand), typeof(ImagedEntry));

        /// <summary>
        /// Colour of the underline BoxView; it stays gray until set.
        /// </summary>
        public static readonly BindableProperty UnderlineSeparatorColorProperty =
            BindableProperty.Create(nameof(UnderlineSeparatorColor), typeof(Color), typeof(ImagedEntry), Color.Gray);

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(ImagedEntry));

        /// <summary>
        /// Starts at ReturnType.Default and is passed to the entry together with ReturnCommand,
        /// which the entry uses when the return key is pressed.
        /// </summary>
        public static readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create(nameof(ReturnType), typeof(Xamarin.Forms.ReturnType), typeof(ImagedEntry), ReturnType.Default);

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(ImagedEntry));

        /// <summary>
        /// Builds the XAML children, then wires every inner property to this control's bindable
        /// properties.
        /// </summary>
        public ImagedEntry()
        {
            // Must run before the bindings below, because it creates ctrImageLeft, ctrImageRight,
            // ctrEntry and ctrBoxView; touching them earlier would hit null fields.
            InitializeComponent();

            // Source = this makes each binding read from the control itself rather than from its
            // BindingContext, so a page can give the control a view model as BindingContext
            // without breaking this internal wiring.
            ctrImageLeft.SetBinding(BorderedImageButton.ImageSourceProperty, new Binding
            {
                Source = this,
                Path = LeftImageSourceProperty.PropertyName
            });

            // The height feeds both the image and the button; for example, ImageLeftHeightRequest
            // = 24 gives a 24-unit-high image inside a 24-unit-high button.
            ctrImageLeft.SetBinding(BorderedImageButton.ImageHeightRequestProperty, new Binding
            {
                Source = this,
                Path = ImageLeftHeightRequestProperty.PropertyName
            });

            ctrImageLeft.SetBinding(BorderedImageButton.HeightRequestProperty, new Binding
            {
                Source = this,
                Path = ImageLeftHeightRequestProperty.PropertyName
            });

            ctrImageLeft.SetBinding(BorderedImageButton.ImageWidthRequestProperty, new Binding
            {
                Source = this,
                Path = ImageLeftWidthRequestProperty.PropertyName
            });

            ctrImageLeft.SetBinding(BorderedImageButton.WidthRequestProperty, new Binding
            {
                Source = this,
                Path = ImageLeftWidthRequestProperty.PropertyName
            });

            // The right button repeats the left wiring, plus an image margin and a command
            // binding.
            ctrImageRight.SetBinding(BorderedImageButton.ImageSourceProperty, new Binding
            {
                Source = this,
                Path = RightImageSourceProperty.PropertyName
            });

            ctrImageRight.SetBinding(BorderedImageButton.ImageHeightRequestProperty, new Binding
            {
                Source = this,
                Path = ImageRightHeightRequestProperty.PropertyName
            });

            ctrImageRight.SetBinding(BorderedImageButton.HeightRequestProperty, new Binding
            {
                Source = this,
                Path = ImageRightHeightRequestProperty.PropertyName
            });

            ctrImageRight.SetBinding(BorderedImageButton.ImageWidthRequestProperty, new Binding
            {
                Source = this,
                Path = ImageRightWidthRequestProperty.PropertyName
            });

            ctrImageRight.SetBinding(BorderedImageButton.WidthRequestProperty, new Binding
            {
                Source = this,
                Path = ImageRightWidthRequestProperty.PropertyName
            });

            ctrImageRight.SetBinding(BorderedImageButton.ImageMarginProperty, new Binding
            {
                Source = this,
                Path = ImageRightMarginProperty.PropertyName
            });

            // The binding targets the Command property declared on BorderedButton, so
            // RightImageCommand reaches the right button through that property.
            ctrImageRight.SetBinding(BorderedButton.CommandProperty, new Binding
            {
                Source = this,
                Path = RightImageCommandProperty.PropertyName
            });

            ctrEntry.SetBinding(Entry.PlaceholderProperty, new Binding
            {
                Source = this,
                Path = PlaceholderProperty.PropertyName
            });

            // No Mode is given, so the binding takes Entry.Text's default mode, which is two-way
            // in Xamarin.Forms. Keystrokes in ctrEntry therefore update Text here, and from there
            // any outer binding.
            ctrEntry.SetBinding(Entry.TextProperty, new Binding
            {
                Source = this,
                Path = TextProperty.PropertyName
            });

            ctrEntry.SetBinding(Entry.IsPasswordProperty, new Binding
            {
                Source = this,
                Path = IsPasswordProperty.PropertyName
            });

            ctrEntry.SetBinding(Entry.KeyboardProperty, new Binding
            {
                Source = this,
                Path = KeyboardProperty.PropertyName
            });

            ctrEntry.SetBinding(Entry.ReturnTypeProperty, new Binding
            {
                Source = this,
                Path = ReturnTypeProperty.PropertyName
            });

            // Lets callers set the entry's return-key command on ImagedEntry instead of reaching
            // into ctrEntry.
            ctrEntry.SetBinding(Entry.ReturnCommandProperty, new Binding
            {
                Source = this,
                Path = ReturnCommandProperty.PropertyName
            });

            // The underline colour follows UnderlineSeparatorColor, including its gray default.
            ctrBoxView.SetBinding(BoxView.ColorProperty, new Binding
            {
                Source = this,
                Path = UnderlineSeparatorColorProperty.PropertyName
            });
        }

        /// <summary>
        /// These wrappers only call GetValue and SetValue. XAML and bindings go through the
        /// BindableProperty fields directly, so logic added here would be skipped; put reactions in
        /// property-changed callbacks instead.
        /// </summary>
        public ImageSource LeftImageSource
        {
            get => (ImageSource)GetValue(LeftImageSourceProperty);
            set => SetValue(LeftImageSourceProperty, value);
        }

        public ImageSource RightImageSource
        {
            get => (ImageSource)GetValue(RightImageSourceProperty);
            set => SetValue(RightImageSourceProperty, value);
        }

        public double ImageLeftHeightRequest
        {
            get => (double)GetValue(ImageLeftHeightRequestProperty);
            set => SetValue(ImageLeftHeightRequestProperty, value);
        }

        public double ImageLeftWidthRequest
        {
            get => (double)GetValue(ImageLeftWidthRequestProperty);
            set => SetValue(ImageLeftWidthRequestProperty, value);
        }

        public double ImageRightHeightRequest
        {
            get => (double)GetValue(ImageRightHeightRequestProperty);
            set => SetValue(ImageRightHeightRequestProperty, value);
        }

        public double ImageRightWidthRequest
        {
            get => (double)GetValue(ImageRightWidthRequestProperty);
            set => SetValue(ImageRightWidthRequestProperty, value);
        }

        public Thickness ImageRightMargin
        {
            get => (Thickness)GetValue(ImageRightMarginProperty);
            set => SetValue(ImageRightMarginProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        /// <summary>
        /// Shares its value with ctrEntry.Text through the two-way binding set up in the
        /// constructor.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        /// <summary>
        /// Has no effect until the constructor binding passes it on to ctrImageRight.
        /// </summary>
        public ICommand RightImageCommand
        {
            get => (ICommand)GetValue(RightImageCommandProperty);
            set => SetValue(RightImageCommandProperty, value);
        }

        public Color UnderlineSeparatorColor
        {
            get => (Color)GetValue(UnderlineSeparatorColorProperty);
            set => SetValue(UnderlineSeparatorColorProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public ReturnType ReturnType
        {
            get => (ReturnType)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }

        public ICommand ReturnCommand
        {
            get => (ICommand)GetValue(ReturnCommandProperty);
            set => SetValue(ReturnCommandProperty, value);
        }

        /// <summary>
        /// Runs after RightImageSource changes. Only a non-null new value acts: the entry is
        /// narrowed to span one Grid column. Setting the source back to null leaves the span at
        /// one. The "as" cast makes the callback do nothing for any bindable that is not an
        /// ImagedEntry.
        /// </summary>
        private static void OnRightImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // If the cast fails, control is null and the check below skips the layout change.
            var control = bindable as ImagedEntry;

            if (control != null && newValue != null)
            {
                // Grid.SetColumnSpan is an attached property on ctrEntry, so the Grid relays out
                // with the entry in one column.
                Grid.SetColumnSpan(control.ctrEntry, 1);
            }
        }
    }
}
