/*
 * Builds a round check indicator for the settings page: a bordered frame holding a smaller filled
 * box that is shown or hidden through visual states. Colors are looked up in the page's resources
 * first, then in the application's.
 */
using JaltaLio.Mobile.Device.Views.Bases;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace JaltaLio.Mobile.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BasePage
    {
        /// <summary>
        /// The result has no state of its own, so a caller must move it to "Checked" or "Unchecked"
        /// through the visual state manager to show or hide the inner dot.
        /// </summary>
        private View CreateCheckIndicator()
        {
            var frame = new Frame
            {
                Padding = new Thickness(4),
                BackgroundColor = Color.Transparent,
                BorderColor = GetColorResource("PrimaryColor"),
                HasShadow = false,
                HeightRequest = 20,
                WidthRequest = 20,
                CornerRadius = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var boxView = new BoxView
            {
                StyleId = "_internalBoxView",
                HeightRequest = 14,
                WidthRequest = 14,
                CornerRadius = 6,
                BackgroundColor = GetColorResource("PrimaryColor"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // Setters with a TargetName resolve their target through the name scope of the element
            // that owns the state groups, so the box is registered under the same name on the
            // frame's scope.
            var nameScope = new NameScope();
            NameScope.SetNameScope(frame, nameScope);
            ((INameScope)nameScope).RegisterName("_internalBoxView", boxView);

            // Only opacity changes between the states, so the box keeps its size and layout
            // whether the indicator is checked or not.
            var checkedStates = new VisualStateGroup { Name = "CheckedStates" };
            checkedStates.States.Add(new VisualState
            {
                Name = "Checked",
                Setters =
                {
                    new Setter
                    {
                        TargetName = "_internalBoxView",
                        Property = VisualElement.OpacityProperty,
                        Value = 1d
                    }
                }
            });
            checkedStates.States.Add(new VisualState
            {
                Name = "Unchecked",
                Setters =
                {
                    new Setter
                    {
                        TargetName = "_internalBoxView",
                        Property = VisualElement.OpacityProperty,
                        Value = 0d
                    }
                }
            });
            VisualStateManager.SetVisualStateGroups(frame, new VisualStateGroupList { checkedStates });

            frame.Content = boxView;
            return frame;
        }

        private Color GetColorResource(string key)
        {
            // A page-level entry of the same key overrides the application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                // A value that is not a Color makes this cast throw.
                return (Color)value;
            }

            return (Color)Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
