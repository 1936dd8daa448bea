// Stand-in for the Android head's MainActivity (010, MainActivity.cs) and the phone's buttons: starts `new App(new
// HostInitializer())` on a main (UI) thread, hands unhandled exceptions to the App as MainActivity does, and reads lines
// from standard input: set <Path> <value> | do <Path> [<argument>] | press <Name> | value <Name> <value> | back | menu |
// trigger press|release | wait <s> | sleep | resume | quit. Every alert, action sheet and prompt is printed and the next line is its answer; after each line the
// screen is printed (Screen.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using TechnologySolutions.Rfid.Simulation;
using Xamarin.Forms;

namespace JaltaLio.Mobile.Host
{
    public static class Program
    {
        sealed class Dialog { public string Text; public bool Shown; public readonly TaskCompletionSource<string> Answer = new(TaskCreationOptions.RunContinuationsAsynchronously); }

        static readonly MainThread Ui = new MainThread();
        static readonly Channel<string> Input = Channel.CreateUnbounded<string>();
        static readonly Queue<Dialog> Dialogs = new Queue<Dialog>();
        static readonly List<(Task Task, Page Page)> Ops = new List<(Task, Page)>();
        static volatile bool _reading;
        static Page _commandPage;
        static App _app;

        public static int Main()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) => { if (e.ExceptionObject is Exception ex) Unhandled(ex); };
            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                Console.WriteLine($"[unobserved exception] {e.Exception.GetBaseException()}");
                try { _app?.QuietLogErrorCodeForException(e.Exception); } catch (Exception ex) { Console.WriteLine($"[log failed] {ex.Message}"); }
                e.SetObserved();
            };
            MainThread.Error = Unhandled;
            DialogHooks();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) Input.Writer.TryWrite(line);
                Input.Writer.TryComplete();
            }) { IsBackground = true }.Start();
            var code = Ui.Run(RunAsync);
            Console.Out.Flush();
            Environment.Exit(code);
            return code;
        }

        /// Like MainActivity's handlers: log the error, stop the reader and tell the user (the App's own method).
        static void Unhandled(Exception ex)
        {
            Console.WriteLine($"[unhandled exception] {ex}");
            try { _app?.LogUnhandledExceptionsAndTerminateReader(ex); }
            catch (Exception inner) { Console.WriteLine($"[LogUnhandledExceptionsAndTerminateReader failed] {inner.GetBaseException().Message}"); }
        }

        static async Task<int> RunAsync()
        {
            Console.WriteLine($"JaltaLio host; data: {Xamarin.Essentials.Preferences.FilePath}");
            try { _app = new App(new HostInitializer()); }
            catch (Exception ex) { Console.WriteLine($"[start failed] {ex}"); return 1; }
            _app.SendStart();
            await Settle();
            Show();
            while (true)
            {
                _reading = true;
                string line;
                try { line = await Input.Reader.ReadAsync(); } catch (ChannelClosedException) { line = null; }
                _reading = false;
                if (line == null) return 0;
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                line = line.Trim();
                Dialog dialog;
                lock (Dialogs) dialog = Dialogs.Count > 0 ? Dialogs.Dequeue() : null;
                if (dialog != null) dialog.Answer.SetResult(line);
                else if (line is "quit" or "exit") return 0;
                else if (line.Length == 0 || line.StartsWith("#")) continue;
                else
                    try { await Execute(line); }
                    catch (Exception ex) { Console.WriteLine($"! {ex.GetBaseException().Message}"); }
                await Settle();
                Show();
            }
        }

        static async Task Execute(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => words.Length > i ? words[i] : null;
            switch (words[0])
            {
                case "set":
                    Screen.Set(Screen.ViewModel, Arg(1), Arg(2) ?? "");
                    break;
                case "do":
                    Do(Arg(1), Arg(2));
                    break;
                case "press":
                    Press(Arg(1));
                    break;
                case "value":
                    Screen.Set(Screen.Find(Arg(1)), "Value", Arg(2) ?? "");
                    break;
                case "back":
                    Rg.Plugins.Popup.Popup.SendBackPressed(() =>
                    {
                        var main = Xamarin.Forms.Application.Current.MainPage;
                        var modal = main?.Navigation.ModalStack.LastOrDefault();
                        if ((modal ?? main)?.SendBackButtonPressed() == true) return;
                        if (modal != null) main.Navigation.PopModalAsync();
                        else Console.WriteLine("[device] back: nothing to go back to (Android would close the app)");
                    });
                    break;
                case "trigger" when Arg(1) == "press":
                    SimulatedReader.PressTrigger();
                    break;
                case "trigger" when Arg(1) == "release":
                    SimulatedReader.ReleaseTrigger();
                    break;
                case "wait":
                    await Task.Delay(TimeSpan.FromSeconds(double.Parse(Arg(1) ?? "1", CultureInfo.InvariantCulture)));
                    break;
                case "menu":
                    // the header's menu button (HeaderControl), which the text screen does not draw
                    await ContainerLocator.Container.Resolve<JaltaLio.Mobile.Application.Contracts.Services.IApplicationNavigationService>()
                        .ShowMenuPopup((Screen.ViewModel as JaltaLio.Mobile.ViewModels.Base.ViewModelBase)?.NavigationParameters);
                    break;
                case "sleep":
                    _app.SendSleep();
                    break;
                case "resume":
                    _app.SendResume();
                    break;
                default:
                    Console.WriteLine("? commands: set <Path> <value> | do <Path> [<argument>] | press <Name> | value <Name> <value> | back | menu | trigger press|release | wait <s> | sleep | resume | quit");
                    break;
            }
        }

        /// Runs a command of the view model: an async command (ExecuteAsync) is awaited by Settle, any other is executed.
        static void Do(string path, string text)
        {
            var vm = Screen.ViewModel ?? throw new InvalidOperationException("the page has no view model");
            var command = Screen.Resolve(vm, path ?? "") as ICommand ?? throw new InvalidOperationException($"{path} is not a command");
            Run(command, path, text != null, parameterType => Screen.Convert(text, parameterType, vm));
        }

        /// Presses a named button: runs its Command with its CommandParameter, or else raises its Clicked.
        static void Press(string name)
        {
            var element = Screen.Find(name);
            if (element.GetType().GetProperty("Command")?.GetValue(element) is ICommand command)
            {
                var parameter = element.GetType().GetProperty("CommandParameter")?.GetValue(element);
                Run(command, name, parameter != null, _ => parameter);
            }
            else (element.GetType().GetMethod("SendClicked") ?? throw new InvalidOperationException($"{name} has no Command and no Clicked")).Invoke(element, null);
        }

        static void Run(ICommand command, string path, bool hasArgument, Func<Type, object> argumentOfType)
        {
            var type = command.GetType();
            var runs = type.GetMethods().Where(m => m.Name == "ExecuteAsync" && m.GetParameters().Length <= 1 && typeof(Task).IsAssignableFrom(m.ReturnType)).ToList();
            var run = runs.FirstOrDefault(m => m.GetParameters().Length == (hasArgument ? 1 : 0)) ?? runs.FirstOrDefault();
            var parameterType = run?.GetParameters().FirstOrDefault()?.ParameterType
                ?? type.GetMethods().FirstOrDefault(m => m.Name == "Execute" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType != typeof(object))?.GetParameters()[0].ParameterType
                ?? typeof(object);
            var argument = argumentOfType(parameterType);
            _commandPage = Screen.Top();
            if (!command.CanExecute(argument)) { Console.WriteLine($"({path} cannot execute now)"); return; }
            if (run == null) { command.Execute(argument); return; }
            var task = (Task)run.Invoke(command, run.GetParameters().Length == 0 ? null : new[] { argument });
            Ops.Add((Observe(task), _commandPage));
        }

        static async Task Observe(Task task)
        {
            try { await task; } catch (Exception ex) { Unhandled(ex); }
        }

        /// Lets the app work until the commands started have finished, the view model is not busy (at most 10 s) and the
        /// screen has stayed the same for a moment, or a dialog or popup waits for an answer (at most 60 s).
        static async Task Settle()
        {
            var start = DateTime.UtcNow;
            var until = start.AddSeconds(60);
            string last = null;
            var quiet = 0;
            while (DateTime.UtcNow < until)
            {
                lock (Dialogs) if (Dialogs.Count > 0) return;
                await Task.Delay(50);
                Ops.RemoveAll(o => o.Task.IsCompleted);
                // a page waiting on the answer of a popup it opened (not one loading) leaves the turn to the user, as a dialog does
                var top = Screen.Top();
                var loading = Screen.ViewModel is JaltaLio.Mobile.ViewModels.Base.ViewModelBase { IsLoading: true };
                bool Waits(Page page) => top is Rg.Plugins.Popup.Pages.PopupPage && page != top && !loading;
                var busy = Ops.Any(o => !Waits(o.Page)) || DateTime.UtcNow < start.AddSeconds(10) && Screen.IsBusy() && !Waits(_commandPage) || Ui.Pending > 0;
                string now;
                try { now = Screen.Render(); } catch { now = null; }
                quiet = !busy && now == last ? quiet + 1 : 0;
                last = now;
                if (quiet >= 6) return;
            }
            Console.WriteLine("(still busy)");
        }

        static void Show()
        {
            Console.WriteLine(Screen.Render());
            lock (Dialogs)
                if (Dialogs.Count > 0 && !Dialogs.Peek().Shown) { Dialogs.Peek().Shown = true; Console.WriteLine(Dialogs.Peek().Text); }
        }

        static Task<string> Ask(string text)
        {
            var dialog = new Dialog { Text = text + "\n  (answer on the next line)" };
            lock (Dialogs)
            {
                Dialogs.Enqueue(dialog);
                if (_reading && Dialogs.Count == 1) { dialog.Shown = true; Console.WriteLine(dialog.Text); }
            }
            return dialog.Answer.Task;
        }

        static void DialogHooks()
        {
            DialogHost.Alert = async (page, title, message, accept, cancel) =>
            {
                var answer = await Ask($"--- alert \"{title}\": {message}\n  " + (accept == null ? $"[\"{cancel}\"]" : $"[y = \"{accept}\" | n = \"{cancel}\"]"));
                return accept != null && (answer.ToLowerInvariant() is "y" or "yes" || string.Equals(answer, accept, StringComparison.OrdinalIgnoreCase));
            };
            DialogHost.ActionSheet = async (page, title, cancel, destruction, buttons) =>
            {
                var options = buttons.Append(destruction).Append(cancel).Where(o => o != null).ToList();
                var answer = await Ask($"--- action sheet \"{title}\":\n  " + string.Join(" | ", options.Select((o, i) => $"{i} = \"{o}\"")));
                return int.TryParse(answer, out var i) && i >= 0 && i < options.Count ? options[i]
                    : options.FirstOrDefault(o => string.Equals(o, answer, StringComparison.OrdinalIgnoreCase)) ?? cancel;
            };
            // Placeholder, maxLength and keyboard are ignored, so an answer longer than maxLength
            // comes back whole, unlike Xamarin.Forms, whose prompt entry stops the text at
            // maxLength. An answer equal to the cancel label counts as cancel and gives null, so
            // that exact text cannot be entered.
            DialogHost.Prompt = async (page, title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue) =>
            {
                var answer = await Ask($"--- prompt \"{title}\": {message}\n  [text (now \"{initialValue}\") then \"{accept}\" | \"{cancel}\"]");
                return string.Equals(answer, cancel, StringComparison.OrdinalIgnoreCase) ? null : answer;
            };
        }

        /// The main (UI) thread: runs everything posted to it, one at a time, as Android's main looper does.
        sealed class MainThread : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new();
            Thread _thread;
            public static Action<Exception> Error;
            public int Pending => _queue.Count;

            public override SynchronizationContext CreateCopy() => this;
            public override void Post(SendOrPostCallback d, object state) { try { _queue.Add((d, state)); } catch (InvalidOperationException) { } }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _thread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }

            public int Run(Func<Task<int>> main)
            {
                _thread = Thread.CurrentThread;
                SetSynchronizationContext(this);
                var task = main();
                task.ContinueWith(_ => _queue.CompleteAdding(), TaskScheduler.Default);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    try { callback(state); } catch (Exception ex) { Error(ex); }
                return task.GetAwaiter().GetResult();
            }
        }
    }
}
