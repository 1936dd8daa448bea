/*
 * Re-exposes Prism's delegate commands under the System.Windows.Input namespace, passing actions
 * and can-execute checks straight to the Prism base classes with no added behavior.
 */
using Prism.Commands;

namespace System.Windows.Input;

public class DelegateCommand : Prism.Commands.DelegateCommand
{
    public DelegateCommand(Action action) : base(action)
    {}
    public DelegateCommand(Action action, Func<bool> canExecute) : base(action, canExecute)
    {}
}

public class DelegateCommand<T> : Prism.Commands.DelegateCommand<T>
{
    public DelegateCommand(Action<T> action) : base(action)
    {}
    public DelegateCommand(Action<T> action, Func<T, bool> canExecute) : base(action, canExecute)
    {}
}
