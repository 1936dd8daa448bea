/*
 * Builds the orders list page's data templates in code: a plain label for unsupported order types,
 * and a removable button for each selected filter option. The button shows the option's Title and,
 * when tapped, runs the page's DeleteSelectedFilterOptionCommand with that option. GetResource
 * supplies the button's styles, looking in page resources before application resources.
 */
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Device.ViewModels.Orders.Common;
using JaltaLio.Mobile.Device.ViewModels.Orders.Purchase;
using JaltaLio.Mobile.Device.ViewModels.Orders.Sale;
using JaltaLio.Mobile.Device.ViewModels.Orders.Transfer;
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.Presentation.Controls;
using JaltaLio.Mobile.Presentation.Core.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersListPage : BasePage
    {
        private DataTemplate CreateNotSupportedOrderTemplate()
        {
            return new DataTemplate(() => new Label { Text = "Not Supported Order Type" });
        }

        private DataTemplate CreateSelectedFilterOptionTemplate()
        {
            return new DataTemplate(() =>
            {
                var button = new BorderTextImageButton
                {
                    Style = GetResource<Style>("keyBorderedImageTextButtonWithShadowSecondary"),
                    TextStyle = GetResource<Style>("SecondaryLabelSubTitleBold"),
                    ImageSource = (ImageSource)((IMarkupExtension)new SvgImageResourcesExtension { Source = ImagesConstants.csClose }).ProvideValue(null)
                };
                button.SetBinding(BorderTextImageButton.TextProperty, new Binding("Title"));
                button.SetValue(BorderTextImageButton.TextFontAttributesProperty, FontAttributes.Italic);
                // The template's binding context is the filter option, so the command is bound
                // through the element named ctrThis to reach the page-level binding context
                // instead.
                button.SetBinding(BorderedButton.CommandProperty, new Binding("BindingContext.DeleteSelectedFilterOptionCommand", source: this.FindByName<object>("ctrThis")));
                // "." passes the whole filter option item as the parameter.
                button.SetBinding(BorderedButton.CommandParameterProperty, new Binding("."));
                return button;
            });
        }

        private T GetResource<T>(string key)
        {
            object value;
            // Page resources win over application resources when both define the key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }

            var appResources = global::Xamarin.Forms.Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
            {
                return (T)value;
            }

            // A missing key yields null for reference types such as Style.
            return default(T);
        }
    }

}
