/*
 * Declares a bus that sends an enCommand with an optional untyped parameter, either synchronously
 * or awaited. CommandsExecutedEvent uses a delegate that takes the same command and parameter
 * pair.
 */
using JaltaLio.Mobile.Application.Core.Enums;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public delegate void CommandsExecuteDelegate(enCommand command, object param = null);

    public interface ICommandsBus
    {
        event CommandsExecuteDelegate CommandsExecutedEvent;

        void SendCommand(enCommand command, object param = null);

        Task SendCommandAsync(enCommand command, object param = null);
    }
}
