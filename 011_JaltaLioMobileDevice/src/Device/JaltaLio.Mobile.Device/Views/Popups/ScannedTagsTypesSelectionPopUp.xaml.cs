/*
 * Code-behind for a popup built on BasePopUp, whose only work is loading its XAML layout.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannedTagsTypesSelectionPopUp : BasePopUp
    {
        public ScannedTagsTypesSelectionPopUp()
        {
            // Builds the controls declared in the paired XAML; without this call the popup shows
            // nothing.
            InitializeComponent();
        }
    }
}
