/*
 * Keeps an Entry's keyboard focus in step with its visibility. After base handling, a change to
 * IsVisible focuses the Entry when it becomes visible and unfocuses it when it is hidden; other
 * property changes are ignored.
 */
using System.ComponentModel;
using Prism.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Behaviors
{
    public class SetFocusWhenVisibleBehavior : Xamarin.CommunityToolkit.Behaviors.Internals.BaseBehavior<Entry>
    {
        protected override void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnViewPropertyChanged(sender, e);

            if ( e.PropertyName == VisualElement.IsVisibleProperty.PropertyName )
            {
                if ( View.IsVisible )
                {
                    View.Focus();
                }
                else
                {
                    View.Unfocus();
                }
            }
        }
    }
}
