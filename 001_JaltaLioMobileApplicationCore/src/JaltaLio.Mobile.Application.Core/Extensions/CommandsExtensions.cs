/*
 * Lets an ICommand be executed without an argument by passing null as its parameter.
 */
using System.Windows.Input;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class CommandsExtensions
    {
        public static void Execute(this ICommand command)
        {
            command.Execute(null);
        }
    }
}
