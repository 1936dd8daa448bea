/*
 * Builds a tappable dashboard tile whose inner label, image button and stack layout are driven by
 * bindable properties on the tile itself. The constructor binds each inner element to one of those
 * properties with the tile as the explicit Source, so the tile's own BindingContext stays free for
 * the page's bindings. A tap on the stack layout runs Command with CommandParameter, and the image
 * button's size follows the tile's WidthRequest.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class DashboardItemControl : Grid
    {
        /// <summary>
        /// Each property here defaults to TwoWay, so a binding a consumer sets without an explicit
        /// mode also writes changes back to its source.
        /// </summary>
        public static BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title),
            typeof(string),
            typeof(DashboardItemControl),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(
            nameof(ImageSource),
            typeof(Xamarin.Forms.ImageSource),
            typeof(BorderedImageButton),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(System.Windows.Input.ICommand),
            typeof(DashboardItemControl),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(DashboardItemControl),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The constructor feeds ImageSize into both the image height and width requests, so the
        /// image is requested as a square; an ImageSize of 32 asks for 32 by 32.
        /// </summary>
        public static readonly BindableProperty ImageSizeProperty = BindableProperty.Create(
            nameof(ImageSize),
            typeof(double),
            typeof(DashboardItemControl),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ImageColorProperty = BindableProperty.Create(
            nameof(ImageColor),
            typeof(Color),
            typeof(DashboardItemControl),
            defaultBindingMode: BindingMode.TwoWay);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public double ImageSize
        {
            get => (double)GetValue(ImageSizeProperty);
            set => SetValue(ImageSizeProperty, value);
        }

        public Color ImageColor
        {
            get => (Color)GetValue(ImageColorProperty);
            set => SetValue(ImageColorProperty, value);
        }

        /// <summary>
        /// The bindings come after InitializeComponent because the ctr fields are only assigned
        /// there; calling SetBinding before it would reach null elements.
        /// </summary>
        public DashboardItemControl ()
        {
            InitializeComponent();

            ctrLabel.SetBinding(                Label.TextProperty,
                new Binding
                {
                    Source = this,
                    Path = TitleProperty.PropertyName
                });

            ctrBorderedImageButton.SetBinding(
                BorderedImageButton.ImageSourceProperty,
                new Binding
                {
                    Source = this,
                    Path = ImageSourceProperty.PropertyName
                });

            // The button's height is bound to the tile's WidthRequest rather than its
            // HeightRequest, and the next binding uses the same source for the width. This keeps
            // the button square: a WidthRequest of 100 requests 100 by 100.
            ctrBorderedImageButton.SetBinding(
                HeightRequestProperty,
                new Binding
                {
                    Source = this,
                    Path = WidthRequestProperty.PropertyName
                });

            ctrBorderedImageButton.SetBinding(
                WidthRequestProperty,
                new Binding
                {
                    Source = this,
                    Path = WidthRequestProperty.PropertyName
                });

            ctrBorderedImageButton.SetBinding(
                BorderedImageButton.ImageHeightRequestProperty,
                new Binding
                {
                    Source = this,
                    Path = ImageSizeProperty.PropertyName
                });

            ctrBorderedImageButton.SetBinding(
                BorderedImageButton.ImageWidthRequestProperty,
                new Binding
                {
                    Source = this,
                    Path = ImageSizeProperty.PropertyName
                });

            ctrBorderedImageButton.SetBinding(
                BorderedImageButton.ImageColorProperty,
                new Binding
                {
                    Source = this,
                    Path = ImageColorProperty.PropertyName
                });

            // One recognizer carries both Command and CommandParameter. Both are bindings, so a
            // command or parameter the tile receives later is picked up without rebuilding the
            // recognizer.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.SetBinding(
                TapGestureRecognizer.CommandProperty,
                new Binding
                {
                    Source = this,
                    Path = CommandProperty.PropertyName
                });

            tapGestureRecognizer.SetBinding(
                TapGestureRecognizer.CommandParameterProperty,
                new Binding
                {
                    Source = this,
                    Path = CommandParameterProperty.PropertyName
                });

            // Only ctrStackLayout receives the recognizer, so the command runs from taps on that
            // layout and not from the Grid as a whole.
            ctrStackLayout.GestureRecognizers.Add(tapGestureRecognizer);
        }
    }
}
