/*
 * Declares starting a program-driven single press, which repeats by default and takes an optional
 * duration, and stopping it.
 */
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderTriggerSoftwareSinglePressManager
    {
        Task StartProgramSinglePress(bool repeatCyclically = true, int? commandDuration = null);

        Task StopProgramSinglePress();
    }
}
