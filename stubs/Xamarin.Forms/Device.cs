// Stand-in for Xamarin.Forms (not served here): Device (Android phone, main-thread work runs inline), Command.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// BeginInvokeOnMainThread here runs the action at once on the calling thread, unlike
    /// Xamarin.Forms, which queues it for the main thread. Device defaults to an Android phone.
    /// </summary>
    public enum TargetIdiom { Phone, Tablet }
    public enum NamedSize { Default, Medium }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        public static string RuntimePlatform { get; set; } = Android;
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        public static void BeginInvokeOnMainThread(Action action) => action();

        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Medium: return 16;
                default: return 14;
            }
        }

    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute(Cast(o))) { }
        static T Cast(object o) => o == null ? default(T) : (T)BindableObject.ConvertTo(o, typeof(T));
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;

        public Command(Action<object> execute) => _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        public Command(Action execute) : this(o => execute()) { }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => _execute(parameter);
    }
}
