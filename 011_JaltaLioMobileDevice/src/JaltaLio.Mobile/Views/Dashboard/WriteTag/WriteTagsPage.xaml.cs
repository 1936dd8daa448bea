/*
 * Page code-behind whose only behavior is building its XAML-declared layout when constructed.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Views.Dashboard.WriteTag
{
    public partial class WriteTagsPage : BasePage
    {
        public WriteTagsPage()
        {
            InitializeComponent();
        }

    }

}
