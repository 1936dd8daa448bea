/*
 * Grid view whose content is declared in its paired XAML markup.
 */
using Xamarin.Forms;

using JaltaLio.Mobile.Presentation.Core;

namespace JaltaLio.Mobile.Device.Views.Orders.Common
{
    public partial class OrdersProductsItemView : Grid
    {
        #region Methods
        public OrdersProductsItemView()
        {
            // Loads the XAML content; without this call the grid has no children.
            InitializeComponent();
        }
        #endregion
    }
}
