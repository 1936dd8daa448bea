/*
 * Builds the settings page from its XAML markup and sets Root to the page itself while it is
 * constructed.
 */
using JaltaLio.Mobile.Device.ViewModels.Dashboard;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Views.Dashboard
{
    public partial class SettingsPage : BasePage
    {
        public SettingsPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML layout already exists when Root is set
            // to this page.
            Root = this;
        }
    }
}
