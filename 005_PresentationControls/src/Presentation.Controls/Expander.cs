/*
 * Derives from the community toolkit Expander and adds no behavior of its own.
 */
namespace JaltaLio.Mobile.Presentation.Controls
{
    public class Expander : Xamarin.CommunityToolkit.UI.Views.Expander
    {
        public Expander()
        {
        }
    }
}
