/*
 * Declares a single check of whether a Xamarin.Forms visual element has a renderer.
 */
using Xamarin.Forms;

namespace JaltaLio.Mobile.Presentation.Contracts
{
    public interface IRendererResolver
    {
        bool HasRenderer(VisualElement element);
    }
}
