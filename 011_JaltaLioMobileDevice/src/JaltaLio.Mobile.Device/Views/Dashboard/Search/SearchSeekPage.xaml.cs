/*
 * Code-behind for XAML markup compiled at build time, which the constructor loads.
 */
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Dashboard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SearchSeekPage
{
    public SearchSeekPage()
    {
        InitializeComponent();
    }
}
