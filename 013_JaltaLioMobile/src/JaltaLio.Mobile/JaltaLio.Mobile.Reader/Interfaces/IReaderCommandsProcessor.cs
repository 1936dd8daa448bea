/*
 * Takes a caller-supplied async function to process as a reader command.
 */
using System;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderCommandsProcessor
    {
        Task ProcessCommand(Func<Task> func);
    }
}
