/*
 * Builds the row template for the scanned-products list. Each product row is an item view wrapped
 * in a horizontal swipe menu. Swiping left, or tapping the delete button among the right-side
 * swipe items, sends that row's product to the page's DeleteProductCommand. The row background
 * turns to the success colour once the product is completely verified.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersScanProductsPage : BasePage
    {
        private sealed partial class dc
        {
            #region Methods

            internal object LoadDataTemplate()
            {
                // Colours and styles come from the application-wide dictionary, so the casts below
                // assume those keys hold a Color and a Style.
                var resources = global::Xamarin.Forms.Application.Current.Resources;
                // Rows are bound to their product, so the commands are reached by walking up to
                // the page and reading its binding context.
                var pageSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(OrdersScanProductsPage));

                var horizontalSwipeContextMenu = new HorizontalSwipeContextMenu();
                horizontalSwipeContextMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, new Binding("BindingContext.DeleteProductCommand", source: pageSource));
                // SelfPath passes the row's own binding context, the product, as the command
                // parameter.
                horizontalSwipeContextMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding(Binding.SelfPath));

                var swipeItemView = new SwipeItemView();

                var stackLayout = new StackLayout
                {
                    Spacing = 4.0,
                    BackgroundColor = (Color)resources["SelectedPrimaryColor"],
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 86.0
                };

                var borderedImageButton = new BorderedImageButton();
                borderedImageButton.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.DeleteProductCommand", source: pageSource));
                borderedImageButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding(Binding.SelfPath));
                borderedImageButton.Style = (Style)resources["keyBorderedImageButtonWithShadowPrimary"];
                borderedImageButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24.0);
                borderedImageButton.HeightRequest = 42.0;
                borderedImageButton.WidthRequest = 54.0;
                borderedImageButton.VerticalOptions = LayoutOptions.CenterAndExpand;
                var svgImageResourcesExtension = new SvgImageResourcesExtension { Source = ImagesConstants.csDelete };
                // The markup extension is called directly with no service provider to turn the
                // delete icon constant into an ImageSource.
                borderedImageButton.ImageSource = (ImageSource)((IMarkupExtension)svgImageResourcesExtension).ProvideValue(null);

                stackLayout.Children.Add(borderedImageButton);
                swipeItemView.Content = stackLayout;
                ((SwipeItems)horizontalSwipeContextMenu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(swipeItemView);

                var ordersProductsItemView = new OrdersProductsItemView();
                var setter = new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = resources["SuccessLightColor"]
                };
                // While the row's IsCompletelyVerified matches "True", the setter applies
                // SuccessLightColor; otherwise the trigger's setter is removed.
                var dataTrigger = new DataTrigger(typeof(OrdersProductsItemView))
                {
                    Binding = new Binding("IsCompletelyVerified"),
                    Value = "True"
                };
                dataTrigger.Setters.Add(setter);
                ordersProductsItemView.Triggers.Add(dataTrigger);

                // The swipe menu, not the item view, is the root returned for each row.
                horizontalSwipeContextMenu.InternalContent = ordersProductsItemView;
                return horizontalSwipeContextMenu;
            }

            #endregion
        }
    }
}
