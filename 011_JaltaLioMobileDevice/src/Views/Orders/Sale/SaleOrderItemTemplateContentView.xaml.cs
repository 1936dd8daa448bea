/*
 * Grid-based view whose layout comes from its companion XAML, loaded at construction.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Orders.Sale
{
    public partial class SaleOrderItemTemplateContentView : Grid
    {
        public SaleOrderItemTemplateContentView()
        {
            // Builds the XAML-declared children; without this call the grid stays empty.
            InitializeComponent();
        }
    }
}
