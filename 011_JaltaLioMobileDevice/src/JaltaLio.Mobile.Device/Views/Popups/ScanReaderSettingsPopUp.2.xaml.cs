/*
 * Builds this popup page's visual content by parsing its XAML markup at runtime, using the XAML
 * file path given in the attribute on the class.
 */
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using JaltaLio.Mobile.Device.ViewModels.Service;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlFilePath("Views/Popups/ScanReaderSettingsPopUp.xaml")]
    public partial class ScanReaderSettingsPopUp : BasePopUp
    {
        
        
        private void __InitComponentRuntime()
        {
            // The type argument selects which XAML resource is read, and the parsed elements are
            // applied to this same instance.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ScanReaderSettingsPopUp));
        }
    }
}
