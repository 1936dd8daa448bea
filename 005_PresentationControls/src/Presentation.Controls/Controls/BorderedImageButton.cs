/*
 * A BorderedButton whose content is an SvgImage. The image's source, error placeholder, size
 * requests, margin, aspect and tint color are exposed as the button's own bindable properties and
 * forwarded to the image by bindings set in the constructor. IsErrorOccured flows the other way,
 * from the image up to the button, so callers can bind to it. The image is input-transparent, so
 * taps still reach the base class's recognizer and the button's Command or Clicked handlers.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    public class BorderedImageButton : BorderedButton
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(BorderedImageButton), default(ImageSource));

        /// <summary>
        /// Forwarded to the image's ErrorPlaceholder.
        /// </summary>
        public static readonly BindableProperty ErrorImageSourceProperty = BindableProperty.Create(nameof(ErrorImageSource), typeof(ImageSource), typeof(BorderedImageButton), default(ImageSource));

        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create(nameof(ImageHeightRequest), typeof(double), typeof(BorderedImageButton), null);

        public static readonly BindableProperty ImageWidthRequestProperty = BindableProperty.Create(nameof(ImageWidthRequest), typeof(double), typeof(BorderedImageButton), null);

        public static readonly BindableProperty ImageAspectProperty = BindableProperty.Create(nameof(ImageAspect), typeof(Aspect), typeof(BorderedImageButton), null);

        public static readonly BindableProperty ImageMarginProperty = BindableProperty.Create(nameof(ImageMargin), typeof(Thickness), typeof(BorderedImageButton), null);

        /// <summary>
        /// Forwarded to the SvgImage tint color, so one color can recolor the whole icon.
        /// </summary>
        public static readonly BindableProperty ImageColorProperty = BindableProperty.Create(nameof(ImageColor), typeof(Color), typeof(BorderedImageButton), null);

        /// <summary>
        /// Written only from the image, through a OneWayToSource binding.
        /// </summary>
        public static readonly BindableProperty IsErrorOccuredProperty = BindableProperty.Create(nameof(IsErrorOccured), typeof(bool), typeof(BorderedImageButton), null);

        /// <summary>
        /// Field initializers run before any constructor body, so _image already exists here even
        /// though it is declared further down. The base constructor has also run, so the border
        /// rectangle is already in Children.
        /// </summary>
        public BorderedImageButton()
        {
            // Assigning Content goes through BorderedButton.ContentPropertyChanged, which adds
            // _image to Children after the rectangle, so the image is drawn above the border.
            Content = _image;
            // Keeps taps on the image from being taken before they reach the grid's
            // TapGestureRecognizer.
            _image.InputTransparent = true;

            _image.HorizontalOptions = LayoutOptions.Center;
            _image.VerticalOptions = LayoutOptions.Center;

            // Each image property follows the matching button property. Setting ImageSource,
            // ImageHeightRequest, ImageWidthRequest, ImageMargin, ImageAspect, ImageColor or
            // ErrorImageSource on the button updates the image.
            _image.SetBinding(CachedImage.SourceProperty, new Binding { Source = this, Path = ImageSourceProperty.PropertyName });
            _image.SetBinding(HeightRequestProperty, new Binding { Source = this, Path = ImageHeightRequestProperty.PropertyName });
            _image.SetBinding(WidthRequestProperty, new Binding { Source = this, Path = ImageWidthRequestProperty.PropertyName });
            _image.SetBinding(MarginProperty, new Binding { Source = this, Path = ImageMarginProperty.PropertyName });
            _image.SetBinding(CachedImage.AspectProperty, new Binding { Source = this, Path = ImageAspectProperty.PropertyName });
            _image.SetBinding(SvgImage.TintColorProperty, new Binding { Source = this, Path = ImageColorProperty.PropertyName });
            _image.SetBinding(CachedImage.ErrorPlaceholderProperty, new Binding { Source = this, Path = ErrorImageSourceProperty.PropertyName });
            // OneWayToSource copies the image's error flag onto the button's IsErrorOccured.
            // Setting the button's IsErrorOccured does not reach the image.
            _image.SetBinding(SvgImage.IsErrorOccuredProperty, new Binding { Source = this, Path = IsErrorOccuredProperty.PropertyName, Mode = BindingMode.OneWayToSource });
        }

        /// <summary>
        /// Protected, so subclasses can reach the image directly, for bindings or settings not
        /// exposed here.
        /// </summary>
        protected readonly SvgImage _image = new SvgImage();

        /// <summary>
        /// An image displayed inside a CacheImage.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// This image will be displayed when the image source set cannot be loaded
        /// </summary>
        public ImageSource ErrorImageSource
        {
            get { return (ImageSource)GetValue(ErrorImageSourceProperty); }
            set { SetValue(ErrorImageSourceProperty, value); }
        }

        /// <summary>
        /// The height request of the image inside a CacheImage.
        /// </summary>
        public double ImageHeightRequest
        {
            get { return (double)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }

        /// <summary>
        /// The width request of the image inside a CacheImage.
        /// </summary>
        public double ImageWidthRequest
        {
            get { return (double)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        /// <summary>
        /// The aspect with which the image will be displayed.
        /// </summary>
        public Aspect ImageAspect
        {
            get { return (Aspect)GetValue(ImageAspectProperty); }
            set { SetValue(ImageAspectProperty, value); }
        }

        /// <summary>
        /// The margin with which the image will be displayed.
        /// </summary>
        public Thickness ImageMargin
        {
            get { return (Thickness)GetValue(ImageMarginProperty); }
            set { SetValue(ImageMarginProperty, value); }
        }

        /// <summary>
        /// The color with which the svg image will be displayed.
        /// </summary>
        public Color ImageColor
        {
            get { return (Color)GetValue(ImageColorProperty); }
            set { SetValue(ImageColorProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether an error has occurred when setting ImageSource.
        /// </summary>
        public bool IsErrorOccured
        {
            get { return (bool)GetValue(IsErrorOccuredProperty); }
            set { SetValue(IsErrorOccuredProperty, value); }
        }
    }
}
