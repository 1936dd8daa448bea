using JaltaLio.Mobile.Device.ViewModels.PopUps;
using JaltaLio.Mobile.Device.Views.Bases;
using Prism.Navigation;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    /// <summary>
    /// The app menu opened by the header's "three dots" (HeaderControl): settings, reader, log out.
    /// </summary>
    public partial class PopupAppMenu : BasePopUp
    {
        public PopupAppMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameters of the page the menu was opened on; the menu gets its own view model holding them.
        /// </summary>
        public INavigationParameters NavigationParameters
        {
            get => (BindingContext as PopupAppMenuViewModel)?.NavigationParameters;
            set => BindingContext = new PopupAppMenuViewModel { NavigationParameters = value };
        }
    }
}
