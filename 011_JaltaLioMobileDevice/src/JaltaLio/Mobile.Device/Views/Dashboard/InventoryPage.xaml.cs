/*
 * Code-behind for a XAML-defined view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryPage
    {
        public InventoryPage()
        {
            // Builds the elements declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
