/*
 * Popup code-behind whose constructor only builds the view declared in its XAML markup.
 */
using JaltaLio.Mobile.Device.Constants;
using JaltaLio.Mobile.Device.Enums;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class ScannedTagsSortingPopUp : BasePopUp
    {
        public ScannedTagsSortingPopUp()
        {
            // Creates the XAML-declared elements, so named controls are null until this call runs.
            InitializeComponent();
        }
    }
}
