/*
 * Defines a panel that extends Expander, with its content declared in XAML that is compiled at
 * build time.
 */
using JaltaLio.Mobile.Presentation.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannedProductsExpandablePanelView : Expander
    {
        public ScannedProductsExpandablePanelView()
        {
            // Builds the elements declared in XAML; without this call the panel would be empty.
            this.InitializeComponent();
        }
    }
}
