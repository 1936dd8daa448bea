/*
 * Wraps Xamarin Community Toolkit async commands so that each execution first writes a debug log
 * naming where the command was built. The compiler fills in the member name, file path and line
 * number at the construction site. The logger is resolved in a static constructor, once for the
 * non-generic type and once per T, so ILogService must be resolvable before the first command of
 * that type is created. The generic variants differ only in passing the command parameter to the
 * executed delegate.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Ioc;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using Xamarin.CommunityToolkit.ObjectModel;

namespace System.Windows.Input;

public class AsyncCommand : Xamarin.CommunityToolkit.ObjectModel.AsyncCommand, IAsyncCommand
{
    private static readonly ILogService _logService;
    static AsyncCommand() =>
        _logService = ContainerLocator.Current.Resolve<ILogService>();
    

    /// <summary>
    /// Caller info is captured at construction, not at execution, so a command built in a
    /// constructor logs that constructor's name and line every time it runs.
    /// </summary>
    public AsyncCommand(
        Func<Task> execute,
        Func<bool> canExecute,
        bool allowsMultipleExecutions = false,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string filePath = "",
        [CallerLineNumber] int lineNumber = 0)
        : base(
            () =>
            {
                _logService.LogDebug($"from file:{Path.GetFileName(filePath)} in line:{lineNumber}", memberName);
                return execute();
            },
            canExecute,
            null,
            false,
            allowsMultipleExecutions)
    { }
    
    /// <summary>
    /// Without canExecute, this overload passes allowsMultipleExecutions false explicitly, so a
    /// second execution can't start while one is still running.
    /// </summary>
    public AsyncCommand(
        Func<Task> execute,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string filePath = "",
        [CallerLineNumber] int lineNumber = 0)
        : base(
            () =>
            {
                _logService.LogDebug($"from file:{Path.GetFileName(filePath)} in line:{lineNumber}", memberName);
                return execute();
            },
            allowsMultipleExecutions: false)
    { }
}

public class AsyncCommand<T> : Xamarin.CommunityToolkit.ObjectModel.AsyncCommand<T>, IAsyncCommand<T>
{
    private static readonly ILogService _logService;

    static AsyncCommand() => _logService = ContainerLocator.Current.Resolve<ILogService>();

    /// <summary>
    /// Unlike the non-generic form, this overload has no switch for overlapping runs: it always
    /// passes false for multiple executions.
    /// </summary>
    public AsyncCommand(
        Func<T, Task> execute,
        Func<bool> canExecute,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string filePath = "",
        [CallerLineNumber] int lineNumber = 0)
        : base(
            (x) =>
            {
                _logService.LogDebug($"from file:{Path.GetFileName(filePath)} in line:{lineNumber}", memberName);
                return execute(x);
            },
            canExecute,
            null,
            false,
            false)
    { }
    public AsyncCommand(
        Func<T, Task> execute,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string filePath = "",
        [CallerLineNumber] int lineNumber = 0)
        : base(
            (x) =>
            {
                _logService.LogDebug($"from file:{Path.GetFileName(filePath)} in line:{lineNumber}", memberName);
                return execute(x);
            },
            allowsMultipleExecutions: false)
    { }
}
