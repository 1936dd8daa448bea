/*
 * Chooses whether the device keeps its default sleep behaviour or prevents sleep.
 */
namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum NativeSleepMode
    {
        defaultMode,
        preventSleep
    }
}
