/*
 * Code-behind for a popup built on BasePopUp.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class LocationPopUp : BasePopUp
    {
        public LocationPopUp()
        {
            // Builds the controls declared in the XAML markup.
            InitializeComponent();
        }
    }
}
