/*
 * Declares tone control. Start at a frequency, stop, suspend and resume each return a bool;
 * Release returns nothing.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface IToneGenerator
    {
        bool StartTestTone(double frequency);

        bool StopTestTone();

        bool Suspend();

        bool Resume();

        void Release();
    }
}
