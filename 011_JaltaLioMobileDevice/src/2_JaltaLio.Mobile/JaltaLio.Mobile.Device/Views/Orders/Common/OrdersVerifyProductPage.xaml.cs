/*
 * Builds the visual tree for one product row in code: a horizontal swipe menu wraps an item view,
 * and its right-side panel holds an add button and a delete button. Bindings with a plain path
 * read from the row's data item. Bindings prefixed with BindingContext read commands and flags
 * from the element named "ctrThis", which FindPage resolves. Resource lookups and that name
 * reference both go through ProvideValue, which passes each markup extension the target element
 * followed by its ancestors.
 */
using System.Reflection;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersVerifyProductPage : BasePage
    {
        private sealed partial class df
        {
            internal object LoadDataTemplate()
            {
                var swipeMenu = new HorizontalSwipeContextMenu();
                // Each call creates a fresh name scope and attaches it to the root, so every row
                // instance resolves names in its own scope.
                var nameScope = new NameScope();
                NameScope.SetNameScope(swipeMenu, nameScope);

                // Swiping is possible only while the row item's IsEditable is true.
                swipeMenu.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty, new Binding("IsEditable"));
                // A left swipe runs the page's delete command, and the row item itself (path ".")
                // is the parameter.
                swipeMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty,
                    new Binding("BindingContext.DeleteProductCommand", source: FindPage(nameScope, swipeMenu)));
                swipeMenu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));

                // When the page's IsCanAddExcessedTagsProduct matches "True", this trigger clears
                // the swipe-left command, so a swipe no longer deletes directly. The add button
                // below becomes visible under the same flag.
                var trigger = new DataTrigger(typeof(HorizontalSwipeContextMenu));
                trigger.Binding = new Binding("BindingContext.IsCanAddExcessedTagsProduct", source: FindPage(nameScope, trigger, swipeMenu));
                trigger.Value = "True";
                trigger.Setters.Add(new Setter
                {
                    Property = HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty,
                    Value = null,
                });
                swipeMenu.Triggers.Add(trigger);

                var swipeItemView = new SwipeItemView();
                var stackLayout = new StackLayout();
                stackLayout.SetValue(StackLayout.SpacingProperty, 4d);
                stackLayout.BackgroundColor = (Color)ProvideValue(
                    new StaticResourceExtension { Key = "SelectedPrimaryColor" },
                    VisualElement.BackgroundColorProperty, nameScope, stackLayout, swipeItemView, swipeMenu);
                stackLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                stackLayout.SetValue(VisualElement.WidthRequestProperty, 86d);

                // The add button sends the row item to the page's AddExcessedTagsProductCommand.
                // It is shown only while IsCanAddExcessedTagsProduct is true.
                var addButton = new BorderedImageButton();
                addButton.SetBinding(BorderedButton.CommandProperty,
                    new Binding("BindingContext.AddExcessedTagsProductCommand", source: FindPage(nameScope, addButton, stackLayout, swipeItemView, swipeMenu)));
                addButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                addButton.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("BindingContext.IsCanAddExcessedTagsProduct", source: FindPage(nameScope, addButton, stackLayout, swipeItemView, swipeMenu)));
                addButton.Style = (Style)ProvideValue(
                    new StaticResourceExtension { Key = "keyBorderedImageButtonWithShadowPrimary" },
                    VisualElement.StyleProperty, nameScope, addButton, stackLayout, swipeItemView, swipeMenu);
                addButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
                // The button height follows the row item's MenuHeightRequest, so the buttons track
                // the row height rather than a fixed value.
                addButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
                addButton.SetValue(VisualElement.WidthRequestProperty, 54d);
                addButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                // SvgImageResourcesExtension turns the plus constant into an ImageSource; the
                // delete button uses the same extension with the delete constant.
                addButton.ImageSource = (ImageSource)ProvideValue(
                    new SvgImageResourcesExtension { Source = ImagesConstants.csPlus },
                    BorderedImageButton.ImageSourceProperty, nameScope, addButton, stackLayout, swipeItemView, swipeMenu);
                stackLayout.Children.Add(addButton);

                // The delete button copies the add button's style and sizing but has no visibility
                // binding. It calls the same DeleteProductCommand as the left swipe.
                var deleteButton = new BorderedImageButton();
                deleteButton.SetBinding(BorderedButton.CommandProperty,
                    new Binding("BindingContext.DeleteProductCommand", source: FindPage(nameScope, deleteButton, stackLayout, swipeItemView, swipeMenu)));
                deleteButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                deleteButton.Style = (Style)ProvideValue(
                    new StaticResourceExtension { Key = "keyBorderedImageButtonWithShadowPrimary" },
                    VisualElement.StyleProperty, nameScope, deleteButton, stackLayout, swipeItemView, swipeMenu);
                deleteButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
                deleteButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
                deleteButton.SetValue(VisualElement.WidthRequestProperty, 54d);
                deleteButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
                deleteButton.ImageSource = (ImageSource)ProvideValue(
                    new SvgImageResourcesExtension { Source = ImagesConstants.csDelete },
                    BorderedImageButton.ImageSourceProperty, nameScope, deleteButton, stackLayout, swipeItemView, swipeMenu);
                stackLayout.Children.Add(deleteButton);

                // The panel becomes the content of one swipe item, which is appended to the menu's
                // right-side items collection.
                swipeItemView.SetValue(ContentView.ContentProperty, stackLayout);
                ((SwipeItems)swipeMenu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(swipeItemView);

                // The row uses the error colour resources for its background and quantity text.
                var itemView = new OrdersProductsItemView();
                itemView.BackgroundColor = (Color)ProvideValue(
                    new StaticResourceExtension { Key = "ErrorLightColor" },
                    VisualElement.BackgroundColorProperty, nameScope, itemView, swipeMenu);
                itemView.QuantityTextColor = (Color)ProvideValue(
                    new StaticResourceExtension { Key = "ErrorColor" },
                    OrdersProductsItemView.QuantityTextColorProperty, nameScope, itemView, swipeMenu);
                // The touch effect on the row opens the page's product detail popup for that row's
                // item.
                itemView.SetBinding(TouchEffect.CommandProperty,
                    new Binding("BindingContext.OpenProductDetailPopupCommand", source: FindPage(nameScope, itemView, swipeMenu)));
                itemView.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                // The item view is the menu's inner content, and the menu itself is the template
                // root that is returned.
                swipeMenu.InternalContent = itemView;
                return swipeMenu;
            }

            /// <summary>
            /// Resolves "ctrThis" as a Binding source. The targets are the requesting element
            /// first, then its ancestors out to the swipe menu, so the name lookup can start from
            /// that element.
            /// </summary>
            private object FindPage(INameScope nameScope, params object[] targets)
            {
                return ProvideValue(
                    new ReferenceExtension { Name = "ctrThis" },
                    typeof(BindingExtension).GetRuntimeProperty("Source"), nameScope, targets);
            }

            /// <summary>
            /// Appends the fields in parentValues after the given targets. For example, four
            /// targets (addButton, stackLayout, swipeItemView, swipeMenu) plus two parent values
            /// give a six-element chain with addButton at index 0.
            /// </summary>
            private object ProvideValue(IMarkupExtension extension, object targetProperty, INameScope nameScope, params object[] targets)
            {
                var objectAndParents = new object[targets.Length + parentValues.Length];
                targets.CopyTo(objectAndParents, 0);
                parentValues.CopyTo(objectAndParents, targets.Length);

                var valueTarget = new SimpleValueTargetProvider(objectAndParents, targetProperty, nameScope);
                var serviceProvider = new XamlServiceProvider();
                // One provider object is registered under both services, so StaticResource and
                // Reference lookups see the same object chain and name scope.
                serviceProvider.Add(typeof(IProvideValueTarget), valueTarget);
                serviceProvider.Add(typeof(IReferenceProvider), valueTarget);
                // The result is returned untyped. Callers cast it to Color, Style or ImageSource,
                // and a resource of another type fails at that cast.
                return extension.ProvideValue(serviceProvider);
            }
        }
    }
}
