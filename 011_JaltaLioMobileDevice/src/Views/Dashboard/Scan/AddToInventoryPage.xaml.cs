/*
 * Page derived from the shared base page; its code only loads its XAML-declared layout.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan;

[XamlFilePath("Views/Dashboard/Scan/AddToInventoryPage.xaml")]
public partial class AddToInventoryPage : BasePage
{
    public AddToInventoryPage()
    {
        // Builds the XAML controls; named elements stay null until this runs.
        this.InitializeComponent();
    }
}
