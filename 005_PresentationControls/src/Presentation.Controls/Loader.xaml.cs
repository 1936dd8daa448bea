/*
 * ActivityIndicator subclass whose construction only loads its XAML-defined settings.
 */
namespace JaltaLio.Mobile.Presentation.Controls
{
    public partial class Loader : Xamarin.Forms.ActivityIndicator
    {
        public Loader()
        {
            InitializeComponent();
        }
    }
}
