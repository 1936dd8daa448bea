// Stand-in for Xamarin.Essentials (not served here): device facts as plain values, the main thread run inline,
// connectivity always on the internet, Browser/AppInfo calls accepted and dropped, and the e-mail and clipboard text the
// device is handed printed as the Bluetooth settings stand-in does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Device facts here are fixed values or taken from the host, so DeviceInfo, display size and
    /// connectivity never change, and MainThread runs every action inline on the caller's thread
    /// and reports it as the main thread, unlike Xamarin.Essentials, which posts work from other
    /// threads to the UI thread.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException { }

    public sealed class DevicePlatform
    {
        private readonly string _name;
        private DevicePlatform(string name) => _name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public override string ToString() => _name;
    }

    public sealed class DeviceIdiom
    {
        private readonly string _name;
        private DeviceIdiom(string name) => _name = name;
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");
        public static DeviceIdiom Desktop { get; } = new DeviceIdiom("Desktop");
        public override string ToString() => _name;
    }

    public enum DeviceType { Virtual }

    public static class DeviceInfo
    {
        public static string Model { get; } = "Host";
        public static string Manufacturer { get; } = "JaltaLio";
        public static string Name { get; } = Environment.MachineName;
        public static string VersionString => Version.ToString();
        public static Version Version { get; } = Environment.OSVersion.Version;
        public static DevicePlatform Platform { get; } = DevicePlatform.Android;
        public static DeviceIdiom Idiom { get; } = DeviceIdiom.Phone;
        public static DeviceType DeviceType { get; } = DeviceType.Virtual;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(720, 1280, 2);
    }

    public enum NetworkAccess { Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; } = NetworkAccess.Internet;
    }

    public static class MainThread
    {
        public static bool IsMainThread => true;
        public static void BeginInvokeOnMainThread(Action action) => action();

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => funcTask();
    }

    public static class AppInfo
    {
        private static Version AppVersion => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
        public static string VersionString => AppVersion.ToString(3);
        public static string BuildString => AppVersion.Revision.ToString();
        public static void ShowSettingsUI() { }
    }

    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            Console.WriteLine($"[device] clipboard: {text}");
            return Task.CompletedTask;
        }
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public List<string> To { get; set; } = new List<string>();
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public static class Email
    {
        /// <summary>
        /// Prints the recipients, subject and attachment paths to the console instead of opening a
        /// mail composer; the body is not shown.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"[device] e-mail to {string.Join(", ", message.To)}, subject \"{message.Subject}\", attachments: "
                + string.Join(", ", message.Attachments.ConvertAll(a => a.FullPath)));
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Task.CompletedTask;
    }
}
