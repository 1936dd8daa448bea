/*
 * Code-behind for a Xamarin.Forms page that builds, in code, the item template for product rows.
 * Each row is a horizontal swipe menu wrapping an OrdersProductsItemView. Swiping left or tapping
 * the revealed clear button sends the row's item to the page view model's
 * ClearVerificationCommand. Tapping the row sends it to OpenProductDetailPopupCommand. Fully
 * verified rows get a success background colour, and colours, styles and images come from
 * FindResource.
 */
using Prism.Ioc;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class OrdersVerifyProductPage : BasePage
    {
        public OrdersVerifyProductPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateProductItemTemplate()
        {
            // The factory runs once for each realized row, so every row gets its own menu, button
            // and trigger. Bindings with source: this read the page's BindingContext, the view
            // model, while Binding(".") passes the row's own item as the command parameter.
            return new DataTemplate(() =>
            {
                var swipeMenu = new HorizontalSwipeContextMenu();
                swipeMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty,
                    new Binding("BindingContext.ClearVerificationCommand", source: this));
                swipeMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));
                // Swiping is allowed only while the item's IsCanClearVerification is true.
                swipeMenu.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding("IsCanClearVerification"));

                var menuLayout = new StackLayout
                {
                    Spacing = 4d,
                    BackgroundColor = (Color)FindResource("SelectedPrimaryColor"),
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 86d
                };

                var clearButton = new BorderedImageButton();
                clearButton.SetBinding(BorderedButton.CommandProperty,
                    new Binding("BindingContext.ClearVerificationCommand", source: this));
                clearButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                clearButton.Style = (Style)FindResource("keyBorderedImageButtonWithShadowPrimary");
                clearButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
                // The button height follows the item's MenuHeightRequest, so the menu can match
                // the row's height.
                clearButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
                clearButton.WidthRequest = 54d;
                clearButton.VerticalOptions = LayoutOptions.CenterAndExpand;
                clearButton.ImageSource = (ImageSource)new SvgImageResourcesExtension { Source = ImagesConstants.csClean }.ProvideValue(null);

                menuLayout.Children.Add(clearButton);

                // The swipe item is added to the menu's existing RightItems collection rather than
                // replacing that collection.
                var swipeItemView = new SwipeItemView { Content = menuLayout };
                ((SwipeItems)swipeMenu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(swipeItemView);

                var productView = new OrdersProductsItemView();
                productView.SetBinding(TouchEffect.CommandProperty,
                    new Binding("BindingContext.OpenProductDetailPopupCommand", source: this));
                productView.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                // While IsCompletelyVerified matches the trigger value, the setter applies the
                // success colour. When it stops matching, the setter is undone and the background
                // reverts.
                var verifiedTrigger = new DataTrigger(typeof(OrdersProductsItemView))
                {
                    Binding = new Binding("IsCompletelyVerified"),
                    Value = "True"
                };
                verifiedTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = FindResource("SuccessLightColor")
                });
                productView.Triggers.Add(verifiedTrigger);

                swipeMenu.InternalContent = productView;
                return swipeMenu;
            });
        }

        /// <summary>
        /// Looks in the page's own resources first, then in the application's, and returns null if
        /// neither has the key. Callers cast the result directly, so every key used here must
        /// exist.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // This relies on Application.Current being set when the template is created.
            return Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out var appValue) ? appValue : null;
        }
    }
}
