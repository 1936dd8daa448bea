// Stand-in for Xamarin.CommunityToolkit 1.x (not served here): AsyncCommand(<T>) / IAsyncCommand(<T>) and
// ObservableRangeCollection<T>. Execute runs the Task; with no onException an exception is re-thrown; with
// allowsMultipleExecutions false CanExecute is false while it runs (CanExecuteChanged at start and end).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    /// <summary>
    /// Async commands that keep the toolkit's rules on CanExecute and IsExecuting, plus a range
    /// collection; they differ from the toolkit in how the command parameter is cast and in
    /// AddRange's notification mode.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync();
        void RaiseCanExecuteChanged();
    }

    public interface IAsyncCommand<in T> : ICommand
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class BaseAsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly Action<Exception> _onException;
        private readonly bool _continueOnCapturedContext;
        private int _executionCount;

        protected BaseAsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute, Action<Exception> onException,
            bool continueOnCapturedContext, bool allowsMultipleExecutions)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? (_ => true);
            _onException = onException;
            _continueOnCapturedContext = continueOnCapturedContext;
            AllowsMultipleExecutions = allowsMultipleExecutions;
        }

        public event EventHandler CanExecuteChanged;
        public bool AllowsMultipleExecutions { get; }
        public bool IsExecuting => _executionCount > 0;

        public bool CanExecute(object parameter) => (AllowsMultipleExecutions || !IsExecuting) && _canExecute(parameter);
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        public async void Execute(object parameter)
        {
            try
            {
                // A parameter that is not a T throws InvalidCastException here, where the toolkit
                // throws its InvalidCommandParameterException.
                await ExecuteCore(parameter == null ? default : (T)parameter).ConfigureAwait(_continueOnCapturedContext);
            }
            catch (Exception ex) when (_onException != null)
            {
                _onException(ex);
            }
        }

        protected async Task ExecuteCore(T parameter)
        {
            SetExecutionCount(_executionCount + 1);
            try
            {
                await _execute(parameter).ConfigureAwait(_continueOnCapturedContext);
            }
            finally
            {
                SetExecutionCount(_executionCount - 1);
            }
        }

        private void SetExecutionCount(int value)
        {
            var wasExecuting = IsExecuting;
            _executionCount = value;
            if (!AllowsMultipleExecutions && wasExecuting != IsExecuting)
                RaiseCanExecuteChanged();
        }
    }

    public class AsyncCommand : BaseAsyncCommand<object>, IAsyncCommand
    {
        public AsyncCommand(Func<Task> execute, bool allowsMultipleExecutions = true)
            : base(_ => execute(), null, null, false, allowsMultipleExecutions) { }

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
            : base(_ => execute(), canExecute == null ? null : _ => canExecute(), onException, continueOnCapturedContext, allowsMultipleExecutions) { }

        public Task ExecuteAsync() => ExecuteCore(null);
    }

    public class AsyncCommand<T> : BaseAsyncCommand<T>, IAsyncCommand<T>
    {
        public AsyncCommand(Func<T, Task> execute, bool allowsMultipleExecutions = true)
            : base(execute, null, null, false, allowsMultipleExecutions) { }

        public AsyncCommand(Func<T, Task> execute, Func<bool> canExecute, Action<Exception> onException,
            bool continueOnCapturedContext, bool allowsMultipleExecutions)
            : base(execute, canExecute == null ? null : _ => canExecute(), onException, continueOnCapturedContext, allowsMultipleExecutions) { }

        public Task ExecuteAsync(T parameter) => ExecuteCore(parameter);
    }

    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection() { }
        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// notificationMode is ignored: a non-empty batch raises one Add event carrying all new
        /// items, whereas the toolkit raises a single Reset when Reset is asked for.
        /// </summary>
        public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            var items = collection?.ToList() ?? throw new ArgumentNullException(nameof(collection));
            if (items.Count == 0) return;
            CheckReentrancy();
            var startIndex = Count;
            foreach (var item in items) Items.Add(item);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items, startIndex));
        }
    }
}
