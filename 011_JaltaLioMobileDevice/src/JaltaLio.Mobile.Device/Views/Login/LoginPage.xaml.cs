/*
 * Page whose controls are defined by its paired XAML markup.
 */
using JaltaLio.Mobile.Device.Views.Bases;

using Xamarin.Forms;

namespace JaltaLio.Mobile.Views.Login
{
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            // Creates those XAML controls; named fields stay null until this runs.
            InitializeComponent();
        }
    }
}
