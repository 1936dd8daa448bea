/*
 * Code-behind for a settings page derived from BasePage, whose XAML is compiled at build time.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BasePage
    {
        public SettingsPage()
        {
            // Builds the page from its XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
