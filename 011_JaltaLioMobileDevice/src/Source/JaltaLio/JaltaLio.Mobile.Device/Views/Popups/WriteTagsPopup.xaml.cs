/*
 * Code-behind for a popup: tapping its label toggles the lock checkbox, and the close tap removes
 * the topmost page from the popup navigation stack.
 */
using Rg.Plugins.Popup.Services;
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WriteTagsPopup : BasePopUp
    {
        public WriteTagsPopup()
        {
            InitializeComponent();
        }

        #region -- Private helpers --

        private void OnLabelTapped(object sender, System.EventArgs e)
        {
            // Taps on the label are ignored while the checkbox is disabled, so its state can't
            // change that way.
            if (_lockCheckbox.IsEnabled)
            {
                _lockCheckbox.IsChecked = !_lockCheckbox.IsChecked;
            }
        }

        private async void OnCloseTapped(object sender, System.EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        #endregion
    }
}
