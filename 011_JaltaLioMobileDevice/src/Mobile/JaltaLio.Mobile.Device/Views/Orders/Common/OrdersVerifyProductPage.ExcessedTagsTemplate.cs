/*
 * Builds a swipeable list row, in code, for a product with excess tags and wires it to the page's
 * view model through the element named "ctrThis". The row's own item supplies IsEditable,
 * MenuHeightRequest and ExcessedTagsQuantity, and it is passed as every command parameter.
 * Commands and the add-permission flag come from the page's binding context. Colors and styles are
 * looked up in the page resources first, then in the application resources.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlFilePath("Views/Orders/Common/OrdersVerifyProductPage.xaml")]
    public partial class OrdersVerifyProductPage : BasePage
    {
        private View CreateExcessedTagsWrongProductTemplate()
        {
            // Using this element as the binding source makes paths like "BindingContext.X" resolve
            // against the page's view model instead of the row's item.
            var owner = FindByName("ctrThis");

            var menu = new HorizontalSwipeContextMenu();
            menu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, new Binding("BindingContext.ClearVerificationCommand", source: owner));
            // The "." path passes the row's own item, so the command knows which product to clear.
            menu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));
            // Swiping is on only while the row item reports IsEditable.
            menu.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding("IsEditable"));

            // When the page flag matches "True", the left-swipe clear command is set to null, and
            // the add button bound to the same flag becomes visible.
            var canAddTrigger = new DataTrigger(typeof(HorizontalSwipeContextMenu))
            {
                Binding = new Binding("BindingContext.IsCanAddExcessedTagsProduct", source: owner),
                Value = "True"
            };
            canAddTrigger.Setters.Add(new Setter { Property = HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty, Value = null });
            menu.Triggers.Add(canAddTrigger);

            // This panel holds the two action buttons and is placed on the right side of the row,
            // where a swipe reveals it.
            var actions = new StackLayout
            {
                Spacing = 4d,
                BackgroundColor = GetResource<Color>("SelectedPrimaryColor"),
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 86d
            };

            var addButton = new BorderedImageButton();
            addButton.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.AddExcessedTagsProductCommand", source: owner));
            addButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
            // The add button shows only when the page allows adding an excess-tags product. The
            // clear button has no such binding, so it is shown whenever the panel is.
            addButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsCanAddExcessedTagsProduct", source: owner));
            addButton.Style = GetResource<Style>("keyBorderedImageButtonWithShadowPrimary");
            addButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
            addButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
            addButton.WidthRequest = 54d;
            addButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            // The SVG extension is called directly with a null service provider to turn the image
            // constant into an ImageSource.
            addButton.ImageSource = (ImageSource)((IMarkupExtension)new SvgImageResourcesExtension { Source = ImagesConstants.csPlus }).ProvideValue(null);
            actions.Children.Add(addButton);

            var clearButton = new BorderedImageButton();
            clearButton.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.ClearVerificationCommand", source: owner));
            clearButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
            clearButton.Style = GetResource<Style>("keyBorderedImageButtonWithShadowPrimary");
            clearButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
            clearButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
            clearButton.WidthRequest = 54d;
            clearButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            clearButton.ImageSource = (ImageSource)((IMarkupExtension)new SvgImageResourcesExtension { Source = ImagesConstants.csClean }).ProvideValue(null);
            actions.Children.Add(clearButton);

            var swipeItem = new SwipeItemView { Content = actions };
            ((SwipeItems)menu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(swipeItem);

            var itemView = new OrdersProductsItemView
            {
                MinimumHeightRequest = 98d,
                BackgroundColor = GetResource<Color>("ErrorLightColor")
            };
            // The quantity comes from the row item, not the page.
            itemView.SetBinding(OrdersProductsItemView.ExcessedTagsQuantityProperty, new Binding("ExcessedTagsQuantity"));
            // A tap on the row opens the product detail popup for that item.
            itemView.SetBinding(TouchEffect.CommandProperty, new Binding("BindingContext.OpenProductDetailPopupCommand", source: owner));
            itemView.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

            // The menu wraps the item view and is returned as the root of the template.
            menu.InternalContent = itemView;
            return menu;
        }

        /// <summary>
        /// Looks in the page's own resources first and falls back to the application dictionary.
        /// The cast to T fails if the stored value has another type.
        /// </summary>
        private T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
