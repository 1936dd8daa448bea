/*
 * Builds the row template for a product list, so that tapping a ProductItemView runs the page view
 * model's SelectProductCommand with that row's product.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using JaltaLio.Mobile.ViewModels.Dashboard.WriteTag;
using Xamarin.Forms;

// ReSharper disable once CheckNamespace
namespace JaltaLio.Mobile.Device.Views.Dashboard.WriteTag
{
    public partial class WriteBulkTagsPage : BasePage
    {
        private DataTemplate CreateProductItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var productItemView = new ProductItemView();
                var tapGestureRecognizer = new TapGestureRecognizer();

                // The source is the element named "ctrThis", not the row, because the row's
                // BindingContext is the product item, which has no such command.
                tapGestureRecognizer.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SelectProductCommand", source: this.FindByName("ctrThis")));
                // "." passes the row's own BindingContext, the tapped product, as the command
                // parameter.
                tapGestureRecognizer.SetBinding(
                    TapGestureRecognizer.CommandParameterProperty,
                    new Binding("."));

                productItemView.GestureRecognizers.Add(tapGestureRecognizer);
                return productItemView;
            });
        }
    }
}
