/*
 * Code-behind for a popup derived from BasePopUp, with its content defined in paired XAML.
 */
#region Using Directives

using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms.Xaml;

#endregion

namespace JaltaLio.Mobile.Device.Views.Popups
{
    [XamlFilePath("Views/Popups/DataLoadingPopup.xaml")]
    public partial class DataLoadingPopup : BasePopUp
    {
        #region Constructors

        public DataLoadingPopup()
        {
            // Builds the controls declared in the XAML; without this call the popup has no
            // content.
            InitializeComponent();
        }

        #endregion
    }
}
