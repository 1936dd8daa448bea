// Stand-in for Xamarin.CommunityToolkit 1.x (not served here): effects as inert attached properties, the Expander as a
// property holder, InvertedBoolConverter, DisplayToastAsync (nothing shown), XCT.Init() and the XAML namespace.
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Converters")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// Effects here are attached properties that nothing reads, so touch commands, pressed opacity,
    /// shadows, corner radii and border removal have no effect, unlike the toolkit.
    /// </summary>
    public static class TouchEffect
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);
        public static readonly BindableProperty PressedOpacityProperty = BindableProperty.CreateAttached("PressedOpacity", typeof(double), typeof(TouchEffect), 1.0);

        public static void SetPressedOpacity(BindableObject b, double value) => b.SetValue(PressedOpacityProperty, value);
    }

    public static class ShadowEffect
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached("Color", typeof(Color), typeof(ShadowEffect), Color.Default);
        public static readonly BindableProperty RadiusProperty = BindableProperty.CreateAttached("Radius", typeof(double), typeof(ShadowEffect), -1.0);
        public static readonly BindableProperty OpacityProperty = BindableProperty.CreateAttached("Opacity", typeof(double), typeof(ShadowEffect), -1.0);
        public static readonly BindableProperty OffsetYProperty = BindableProperty.CreateAttached("OffsetY", typeof(double), typeof(ShadowEffect), 0.0);
    }

    public static class CornerRadiusEffect
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.CreateAttached("CornerRadius", typeof(CornerRadius), typeof(CornerRadiusEffect), default(CornerRadius));

        public static void SetCornerRadius(BindableObject b, CornerRadius value) => b.SetValue(CornerRadiusProperty, value);
    }

    public class RemoveBorderEffect : RoutingEffect
    {
        public RemoveBorderEffect() : base("Xamarin.CommunityToolkit." + nameof(RemoveBorderEffect)) { }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// This Expander only holds IsExpanded and Header: the Content is shown whatever IsExpanded
    /// says, the Header is never laid out and taps do not toggle it, unlike the toolkit's Expander.
    /// </summary>
    public class Expander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander));

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    public class InvertedBoolConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        /// <summary>
        /// Shows no toast and completes at once.
        /// </summary>
        public static Task DisplayToastAsync(this VisualElement visualElement, string message, int durationMilliseconds) => Task.CompletedTask;
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init() { }
    }
}
