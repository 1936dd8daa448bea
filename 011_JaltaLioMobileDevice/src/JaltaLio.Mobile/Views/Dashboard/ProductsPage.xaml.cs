/*
 * Code-behind for a XAML page that only loads its compiled markup over BasePage.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : BasePage
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the page's XAML.
        /// </summary>
        public ProductsPage() => InitializeComponent();
    }
}
