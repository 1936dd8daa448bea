/*
 * Declares two bordered button types that only add bindable properties: one adds text and its
 * look, the other extends it with an image. Each property wraps GetValue and SetValue, so values
 * set in XAML, by a style or by a binding all land in the same bindable store.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    // Missing from the first commit: a bordered button with a text, written from its users (orders list, archive tags, dashboard).
    public class BorderTextButton : BorderedButton
    {
        /// <summary>
        /// Text starts null, TextColor Color.Default, TextStyle null and TextFontAttributes None.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BorderTextButton), default(string));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(BorderTextButton), Color.Default);
        public static readonly BindableProperty TextStyleProperty = BindableProperty.Create(nameof(TextStyle), typeof(Style), typeof(BorderTextButton), default(Style));
        public static readonly BindableProperty TextFontAttributesProperty = BindableProperty.Create(nameof(TextFontAttributes), typeof(FontAttributes), typeof(BorderTextButton), FontAttributes.None);
        /// <summary>
        /// Text is centered horizontally unless this is set otherwise.
        /// </summary>
        public static readonly BindableProperty TextHorizontalOptionsProperty = BindableProperty.Create(nameof(TextHorizontalOptions), typeof(LayoutOptions), typeof(BorderTextButton), LayoutOptions.Center);

        /// <summary>
        /// Each getter casts the stored object back to the type given to BindableProperty.Create,
        /// so the cast matches; a value of the wrong type is rejected at SetValue rather than here.
        /// </summary>
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Style TextStyle { get => (Style)GetValue(TextStyleProperty); set => SetValue(TextStyleProperty, value); }
        public FontAttributes TextFontAttributes { get => (FontAttributes)GetValue(TextFontAttributesProperty); set => SetValue(TextFontAttributesProperty, value); }
        public LayoutOptions TextHorizontalOptions { get => (LayoutOptions)GetValue(TextHorizontalOptionsProperty); set => SetValue(TextHorizontalOptionsProperty, value); }
    }

    // Missing from the first commit: a bordered button with a text and an image.
    public class BorderTextImageButton : BorderTextButton
    {
        /// <summary>
        /// Starts null until an image source is set or bound.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(BorderTextImageButton), default(ImageSource));

        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    }
}
