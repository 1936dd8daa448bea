/*
 * Code-behind for a popup derived from BasePopUp, whose layout comes from XAML compiled at build
 * time.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannedTagsSortingPopUp : BasePopUp
    {
        public ScannedTagsSortingPopUp()
        {
            // Builds the XAML-declared elements, so it must run before any of them are used.
            InitializeComponent();
        }
    }
}
