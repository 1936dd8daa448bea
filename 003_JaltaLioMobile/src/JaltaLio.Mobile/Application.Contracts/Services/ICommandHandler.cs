/*
 * Declares the single untyped entry point that command handlers implement.
 */
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface ICommandHandler
    {
        Task HandleAsync(object parameter);
    }
}
