/*
 * Routing effect resolved by its namespace plus class name, so platform implementations must
 * register under exactly that name.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Core.Effects
{
    public class ScrollViewShowVertBarEffect : RoutingEffect
    {
        public ScrollViewShowVertBarEffect() : base($"JaltaLio.Mobile.Presentation.Core.Effects.{nameof(ScrollViewShowVertBarEffect)}")
        {
        }
    }
}
