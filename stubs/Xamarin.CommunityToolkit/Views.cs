// Stand-in for Xamarin.CommunityToolkit 1.x (not served here): effects as inert attached properties, the Expander as a
// property holder, InvertedBoolConverter, DisplayToastAsync (recorded, nothing shown), XCT.Init() and the XAML namespace.
using System;
using System.Collections.Generic;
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
    public static class TouchEffect
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);
        public static readonly BindableProperty PressedOpacityProperty = BindableProperty.CreateAttached("PressedOpacity", typeof(double), typeof(TouchEffect), 1.0);

        public static ICommand GetCommand(BindableObject b) => (ICommand)b.GetValue(CommandProperty);
        public static void SetCommand(BindableObject b, ICommand value) => b.SetValue(CommandProperty, value);
        public static object GetCommandParameter(BindableObject b) => b.GetValue(CommandParameterProperty);
        public static void SetCommandParameter(BindableObject b, object value) => b.SetValue(CommandParameterProperty, value);
        public static double GetPressedOpacity(BindableObject b) => (double)b.GetValue(PressedOpacityProperty);
        public static void SetPressedOpacity(BindableObject b, double value) => b.SetValue(PressedOpacityProperty, value);
    }

    public static class ShadowEffect
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached("Color", typeof(Color), typeof(ShadowEffect), Color.Default);
        public static readonly BindableProperty RadiusProperty = BindableProperty.CreateAttached("Radius", typeof(double), typeof(ShadowEffect), -1.0);
        public static readonly BindableProperty OpacityProperty = BindableProperty.CreateAttached("Opacity", typeof(double), typeof(ShadowEffect), -1.0);
        public static readonly BindableProperty OffsetXProperty = BindableProperty.CreateAttached("OffsetX", typeof(double), typeof(ShadowEffect), 0.0);
        public static readonly BindableProperty OffsetYProperty = BindableProperty.CreateAttached("OffsetY", typeof(double), typeof(ShadowEffect), 0.0);

        public static Color GetColor(BindableObject b) => (Color)b.GetValue(ColorProperty);
        public static void SetColor(BindableObject b, Color value) => b.SetValue(ColorProperty, value);
        public static double GetRadius(BindableObject b) => (double)b.GetValue(RadiusProperty);
        public static void SetRadius(BindableObject b, double value) => b.SetValue(RadiusProperty, value);
        public static double GetOpacity(BindableObject b) => (double)b.GetValue(OpacityProperty);
        public static void SetOpacity(BindableObject b, double value) => b.SetValue(OpacityProperty, value);
        public static double GetOffsetY(BindableObject b) => (double)b.GetValue(OffsetYProperty);
        public static void SetOffsetY(BindableObject b, double value) => b.SetValue(OffsetYProperty, value);
    }

    public static class CornerRadiusEffect
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.CreateAttached("CornerRadius", typeof(CornerRadius), typeof(CornerRadiusEffect), default(CornerRadius));

        public static CornerRadius GetCornerRadius(BindableObject b) => (CornerRadius)b.GetValue(CornerRadiusProperty);
        public static void SetCornerRadius(BindableObject b, CornerRadius value) => b.SetValue(CornerRadiusProperty, value);
    }

    public class RemoveBorderEffect : RoutingEffect
    {
        public RemoveBorderEffect() : base("Xamarin.CommunityToolkit." + nameof(RemoveBorderEffect)) { }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Expander : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander));
        public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(Expander));

        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    public class InvertedBoolConverter : IValueConverter, IMarkupExtension<InvertedBoolConverter>
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
        public InvertedBoolConverter ProvideValue(IServiceProvider serviceProvider) => this;
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        public static List<string> Toasts { get; } = new List<string>();

        public static Task DisplayToastAsync(this VisualElement visualElement, string message, int durationMilliseconds = 3000)
        {
            Toasts.Add(message);
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init() { }
    }
}
