using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersCreatePage : global::JaltaLio.Mobile.Device.Views.Bases.BasePage
    {
        private sealed partial class ct
        {
            internal object LoadDataTemplate()
            {
                var menu = new HorizontalSwipeContextMenu();
                var actionsLayout = new StackLayout();
                var swipeItem = new SwipeItemView();
                var editButton = new BorderedImageButton();
                var deleteButton = new BorderedImageButton();
                var itemView = new OrdersProductsItemView();

                menu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandProperty,
                    new Binding("BindingContext.DeleteSelectedProductCommand", source: FindReference("ctrThis")));
                menu.SetBinding(HorizontalSwipeContextMenu.SwipeToTheLeftCommandParameterProperty, new Binding("."));
                menu.SetBinding(HorizontalSwipeContextMenu.IsSwipeEnabledProperty,
                    new Binding("BindingContext.IsCanEditProducts", source: FindReference("ctrThis")));

                actionsLayout.SetValue(StackLayout.SpacingProperty, 4d);
                actionsLayout.BackgroundColor = (Color)FindStaticResource("SelectedPrimaryColor");
                actionsLayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
                actionsLayout.SetValue(VisualElement.WidthRequestProperty, 86d);

                editButton.Style = (Style)FindStaticResource("keyBorderedImageButtonWithShadowPrimary");
                editButton.SetBinding(BorderedButton.CommandProperty,
                    new Binding("BindingContext.EditSelectedProductCommand", source: FindReference("ctrThis")));
                editButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                editButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
                editButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
                editButton.SetValue(VisualElement.WidthRequestProperty, 54d);
                editButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.EndAndExpand);
                editButton.ImageSource = LoadSvgImage(ImagesConstants.csPlusMinus);
                actionsLayout.Children.Add(editButton);

                deleteButton.SetBinding(BorderedButton.CommandProperty,
                    new Binding("BindingContext.DeleteSelectedProductCommand", source: FindReference("ctrThis")));
                deleteButton.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                deleteButton.Style = (Style)FindStaticResource("keyBorderedImageButtonWithShadowPrimary");
                deleteButton.SetValue(BorderedImageButton.ImageHeightRequestProperty, 24d);
                deleteButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("MenuHeightRequest"));
                deleteButton.SetValue(VisualElement.WidthRequestProperty, 54d);
                deleteButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
                deleteButton.ImageSource = LoadSvgImage(ImagesConstants.csDelete);
                actionsLayout.Children.Add(deleteButton);

                swipeItem.SetValue(ContentView.ContentProperty, actionsLayout);
                ((SwipeItems)menu.GetValue(HorizontalSwipeContextMenu.RightItemsProperty)).Add(swipeItem);

                itemView.SetBinding(TouchEffect.CommandProperty,
                    new Binding("BindingContext.OpenProductDetailPopupCommand", source: FindReference("ctrThis")));
                itemView.SetBinding(TouchEffect.CommandParameterProperty, new Binding("."));

                menu.InternalContent = itemView;
                return menu;
            }

            private object FindReference(string name)
            {
                foreach (object value in parentValues)
                {
                    if (value is Element element)
                    {
                        object found = element.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            private object FindStaticResource(string key)
            {
                foreach (object value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null
                        && element.Resources.TryGetValue(key, out object resource))
                        return resource;
                }
                return Xamarin.Forms.Application.Current.Resources[key];
            }

            private static ImageSource LoadSvgImage(string source)
            {
                var extension = new SvgImageResourcesExtension { Source = source };
                return (ImageSource)((Xamarin.Forms.Xaml.IMarkupExtension)extension).ProvideValue(null);
            }
        }
    }
}
