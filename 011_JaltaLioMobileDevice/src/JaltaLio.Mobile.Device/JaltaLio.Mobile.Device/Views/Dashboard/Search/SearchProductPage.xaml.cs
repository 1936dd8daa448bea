/*
 * Code-behind for a Xamarin.Forms page derived from BasePage, with its XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JaltaLio.Mobile.Device.Views.Bases;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProductPage : BasePage
    {
        public SearchProductPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this
            // returns.
            InitializeComponent();
        }
    }
}
