/*
 * Pulses an SVG icon's opacity while EnableAnimation is true. Each pass sets Opacity to 0.5 and
 * fades back to 1 over one second. Turning the flag off cancels the running fade and restores full
 * opacity.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Controls
{
    /// <summary>
    /// Icon that can animate its opacity value.
    /// </summary>
    public class AnimIcon : SvgImage
    {
        public static BindableProperty EnableAnimationProperty = BindableProperty.Create(nameof(EnableAnimation), typeof(bool), typeof(AnimIcon), false, BindingMode.Default, null, EnableAnimationChanged, null, null, null);

        public bool EnableAnimation
        {
            get { return (bool)GetValue(EnableAnimationProperty); }
            set { SetValue(EnableAnimationProperty, value); }
        }

        /// <summary>
        /// This is async void because bindable-property callbacks return void. The loop reads
        /// EnableAnimation again after every fade. Cancelling the fade lets the await return, the
        /// loop sees false, and it ends.
        /// </summary>
        private static async void EnableAnimationChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is AnimIcon root)
            {
                if ((bool)newvalue)
                {
                    while (root.EnableAnimation)
                    {
                        root.Opacity = 0.5;
                        await root.FadeTo(1, 1000);
                    }
                }
                else
                {
                    root.CancelAnimations();
                    root.Opacity = 1;
                }
            }
        }
    }
}
