/*
 * Two orderings, ImageText (0) and TextImage (1); no behavior here.
 */
namespace JaltaLio.Mobile.Presentation.Controls
{
    public enum TextImageOrientation
    {
        ImageText,
        TextImage
    }
}
