/*
 * Page class deriving from BasePage whose constructor only builds its XAML-declared layout.
 */
using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Views.Dashboard
{
    public partial class DashboardPage : BasePage
    {
        public DashboardPage()
        {
            InitializeComponent();
        }
    }
}
