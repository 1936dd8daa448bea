/*
 * Lets command handlers be called through the untyped ICommandHandler.HandleAsync(object). The
 * non-generic base ignores the argument and calls the parameterless overload. The generic base
 * sends an argument of type T to its typed overload.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Models
{
    /// <summary>
    /// Base Command
    /// </summary>
    public abstract class BaseCommandHandler : ICommandHandler
    {
        public virtual Task HandleAsync(object parameter)
        {
            return HandleAsync();
        }

        public abstract Task HandleAsync();
    }

    /// <summary>
    /// Base Command with parameter
    /// </summary>
    public abstract class BaseCommandHandler<T> : BaseCommandHandler
    {
        /// <summary>
        /// A null argument or one that is not a T fails the type test. It then falls back to the
        /// parameterless overload, which this class makes an already-completed task, so such calls
        /// do nothing.
        /// </summary>
        public override Task HandleAsync(object parameter)
        {
            if (parameter is T)
            {
                var castedParam = (T)parameter;
                return HandleAsync(castedParam);
            }

            return base.HandleAsync(parameter);
        }

        public abstract Task HandleAsync(T parameter);

        public override Task HandleAsync() => Task.CompletedTask;
    }
}
