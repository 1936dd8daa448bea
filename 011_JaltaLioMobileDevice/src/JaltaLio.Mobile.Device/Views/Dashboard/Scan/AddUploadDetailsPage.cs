/*
 * Declares a BasePage-derived page whose constructor only runs InitializeComponent to set up its
 * components.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    public partial class AddUploadDetailsPage : BasePage
    {
        public AddUploadDetailsPage()
        {
            InitializeComponent();
        }
    }
}
