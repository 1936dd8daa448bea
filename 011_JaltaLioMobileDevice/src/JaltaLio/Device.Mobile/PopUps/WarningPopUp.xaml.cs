/*
 * A popup deriving from BasePopUp whose constructor only loads its XAML layout.
 */
using JaltaLio.Mobile.Device.Views.Popups;
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    public partial class WarningPopUp : BasePopUp
    {
        public WarningPopUp()
        {
            // Creates the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
