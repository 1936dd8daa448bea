using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    /// <summary>
    /// Page for entering the details of a scan session before it is uploaded.
    /// </summary>

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUploadDetailsPage : BasePage
    {
        #region Methods
        public AddUploadDetailsPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
        #endregion
    }
}
