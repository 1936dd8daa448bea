/*
 * Code-behind for a StackLayout whose content comes from its XAML, loaded by InitializeComponent
 * in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Presentation.Controls
{
    [XamlFilePath("ReaderButton.xaml")]
    public partial class ReaderButton : StackLayout
    {
        public ReaderButton() =>
            InitializeComponent();
    }
}
