/*
 * Two ways the layout reacts to the on-screen keyboard: pan or resize.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum KeyboardResizeType
    {
        Pan,
        Resize
    }
}
