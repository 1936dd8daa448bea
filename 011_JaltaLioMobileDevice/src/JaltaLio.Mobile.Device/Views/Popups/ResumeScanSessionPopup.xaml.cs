/*
 * Code-behind for a popup built on BasePopUp; the constructor only loads its XAML-declared layout.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class ResumeScanSessionPopup : BasePopUp
    {
        public ResumeScanSessionPopup()
        {
            InitializeComponent();
        }
    }
}
