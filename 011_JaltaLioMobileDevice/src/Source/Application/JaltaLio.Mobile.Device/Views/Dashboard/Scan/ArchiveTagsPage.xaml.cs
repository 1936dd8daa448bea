/*
 * Xamarin.Forms code-behind for a page whose layout is declared in the linked XAML file; its
 * constructor only loads that markup.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlFilePath("Views/Dashboard/Scan/ArchiveTagsPage.xaml")]
    public partial class ArchiveTagsPage : BasePage
    {
        public ArchiveTagsPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows none of
            // them.
            InitializeComponent();
        }
    }
}
