/*
 * Code-behind for a Grid whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Device.Views.Orders.Transfer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferOrderItemTemplateContentView : Grid
    {
        public TransferOrderItemTemplateContentView()
        {
            // Loads the children declared in the matching XAML; without this call the grid stays
            // empty.
            InitializeComponent();
        }
    }
}
