/*
 * Declares two synchronous calls on sleep behaviour, where only the one that sets the no-sleep
 * mode takes a subscriber object.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services.Sleep
{
    public interface ISleepManager
    {
        void SetNoSleepMode(object subscriber);
        void ResetToCanSleepMode();
    }
}
