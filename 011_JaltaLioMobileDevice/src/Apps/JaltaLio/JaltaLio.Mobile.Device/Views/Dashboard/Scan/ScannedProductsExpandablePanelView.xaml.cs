using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaltaLio.Mobile.Presentation.Controls;

namespace JaltaLio.Mobile.Device.Views.Dashboard.Scan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannedProductsExpandablePanelView : Expander
    {
        //SET THESE VALUES ANYTIME YOU REUSE XAMARIN EXPANDER CONTROLS...
        readonly double _headerHeight = 48;

        public ScannedProductsExpandablePanelView()
        {
            // Loads the XAML before _expanderControl is touched, so keep the HeaderHeight
            // assignment below after this call.
            InitializeComponent();

            //SET THESE VALUES ANYTIME YOU REUSE XAMARIN EXPANDER CONTROLS...
            _expanderControl.HeaderHeight = _headerHeight;
        }
    }
}
