/*
 * When the attached Grid reports a property change named like ContentView's Content and holds more
 * than one child, it removes the child at index 1 and then runs the base handling.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Behaviors
{
    public class BorderedButtonReplaceUserContentBehavior : Xamarin.CommunityToolkit.Behaviors.Internals.BaseBehavior<Grid>
    {
        protected override void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName == ContentView.ContentProperty.PropertyName && View.Children.Count > 1 )
            {
                View.Children.RemoveAt(1);
            }

            base.OnViewPropertyChanged(sender, e);
        }
    }
}
