/*
 * Builds, in code, one row view for an order item tag in this popup. The row is a three-column
 * grid holding a title label and a check image, both bound by property name to
 * OrderItemTagAllocationViewModel. A data trigger on IsVerified changes the row's shadow and
 * background. Styles, colors and the check icon are looked up through FindResource, which tries
 * the popup's own resources before the application's. The view gets no BindingContext here, so its
 * bindings resolve only once a context with these properties is assigned.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderItemTagsPopUp : BasePopUp
    {
        private View CreateOrderItemTagView()
        {
            // Picks the shadow values per platform: iOS gets radius 4, opacity 0.4 and offset 4,
            // while other platforms get radius 12, opacity 0.8 and the default offset.
            var isIos = Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS;

            // Column 0 (width 4) holds nothing and acts as a left gap, column 1 gives the title
            // all the remaining width, and the 40-wide column 2 matches the 40 height, giving a
            // square slot for the check.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = 4 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                },
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("keyGridWithShadow")
            };

            // Triggers undo their setters when the condition stops holding, so an unverified row
            // shows the plain keyGridWithShadow style.
            var verifiedTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding(nameof(OrderItemTagAllocationViewModel.IsVerified)),
                Value = "True"
            };
            verifiedTrigger.Setters.Add(new Setter
            {
                Property = ShadowEffect.ColorProperty,
                Value = FindResource("SilverColor")
            });
            verifiedTrigger.Setters.Add(new Setter
            {
                Property = ShadowEffect.RadiusProperty,
                Value = isIos ? 4d : 12d
            });
            verifiedTrigger.Setters.Add(new Setter
            {
                Property = ShadowEffect.OpacityProperty,
                Value = isIos ? 0.4d : 0.8d
            });
            // On non-iOS platforms the effect's own default offset is written back, so only iOS
            // shifts the shadow down.
            verifiedTrigger.Setters.Add(new Setter
            {
                Property = ShadowEffect.OffsetYProperty,
                Value = isIos ? 4d : ShadowEffect.OffsetYProperty.DefaultValue
            });
            verifiedTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindResource("SuccessLightColor")
            });
            grid.Triggers.Add(verifiedTrigger);

            var titleLabel = new Label
            {
                Style = (Style)FindResource("SecondaryLabelSubTitle"),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, nameof(OrderItemTagAllocationViewModel.Title));
            grid.Children.Add(titleLabel);

            var verifiedButton = new BorderedImageButton
            {
                ImageSource = (ImageSource)new SvgImageResourcesExtension { Source = ImagesConstants.csCheck }.ProvideValue(null),
                ImageHeightRequest = 20,
                ImageWidthRequest = 20,
                ImageColor = (Color)FindResource("SuccessColor"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(verifiedButton, 2);
            // The check shows only while IsVerified is true.
            verifiedButton.SetBinding(VisualElement.IsVisibleProperty, nameof(OrderItemTagAllocationViewModel.IsVerified));
            grid.Children.Add(verifiedButton);

            return grid;
        }

        private object FindResource(string key)
        {
            // Looks in the popup's dictionary first, so a key there overrides the application's
            // entry with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            // If neither dictionary has the key, the indexer throws.
            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
