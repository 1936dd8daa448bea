/*
 * Page class derived from BasePage whose content comes from its XAML markup.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Service
{
    public partial class ReaderSettingsPage : BasePage
    {
        public ReaderSettingsPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
