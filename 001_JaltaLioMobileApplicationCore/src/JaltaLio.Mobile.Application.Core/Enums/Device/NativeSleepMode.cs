namespace JaltaLio.Mobile.Application.Core.Enums
{
    public enum NativeSleepMode
    {
        CanSleep,
        NotSleep
    }
}
