/*
 * Command gateway that is also a library responder. InitCommander sets it up from a serial
 * transport, and ReleaseCommander is its counterpart. The generic read and write methods need
 * command types with a parameterless constructor, while ExecuteAsync accepts any command, with
 * forceExecute defaulting to false.
 */
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace JaltaLio.Mobile.Reader.Interfaces
{
    public interface IReaderCommander : IResponder
    {
        void InitCommander(IAsciiSerialTransport transport);

        void ReleaseCommander();

        Task<TCommand> ReadAsync<TCommand>() where TCommand : ActionCommandBase, new();

        Task<TCommand> ReadOnlyAsync<TCommand>() where TCommand : AsciiCommandBase, new();

        Task<TCommand> WriteAsync<TCommand>(TCommand command) where TCommand : ActionCommandBase, new();

        Task ExecuteAsync<TCommand>(TCommand command, bool forceExecute = false) where TCommand : AsciiCommandBase;
    }
}
