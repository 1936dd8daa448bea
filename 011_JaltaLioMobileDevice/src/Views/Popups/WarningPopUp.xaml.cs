using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    /// <summary>
    /// Represents a popup for handling warnings.
    /// </summary>
    public partial class WarningPopUp : BasePopUp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WarningPopUp"/> class.
        /// </summary>
        public WarningPopUp()
        {
            // Loads the layout declared in WarningPopUp.xaml; without this call the popup shows no
            // content.
            InitializeComponent();
        }
    }
}
