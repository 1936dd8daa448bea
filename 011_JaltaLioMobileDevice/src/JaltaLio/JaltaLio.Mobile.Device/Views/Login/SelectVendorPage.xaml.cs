/*
 * Code-behind for a XAML page compiled at build time, adding no behaviour to BasePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Views.Login;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectVendorPage : BasePage
{
    public SelectVendorPage()
    {
        // Creates the controls declared in the page's XAML before they can be used.
        InitializeComponent();
    }
}
