/*
 * Defines a page derived from BasePage whose constructor only loads its XAML-declared controls.
 */
using JaltaLio.Mobile.Device.Views.Bases;
namespace JaltaLio.Mobile.Views.Dashboard.Scan
{
    public partial class SavedScanPage : BasePage
    {
        public SavedScanPage()
        {
            InitializeComponent();
        }
    }
}
