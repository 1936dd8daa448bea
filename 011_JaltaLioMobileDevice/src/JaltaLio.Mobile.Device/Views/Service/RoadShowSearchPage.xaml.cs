/*
 * Code-behind for a XAML-compiled search page built on the shared base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Service
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoadShowSearchPage : Device.Views.Bases.BasePage
    {
        public RoadShowSearchPage()
        {
            // Builds the controls declared in XAML; without this call the page stays empty.
            this.InitializeComponent();
        }
    }
}
