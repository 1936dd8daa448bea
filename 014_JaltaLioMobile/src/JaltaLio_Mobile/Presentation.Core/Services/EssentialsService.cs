/*
 * Exposes Xamarin.Essentials device, display, network, version, clipboard, email, preference and
 * secure-storage features through IEssentialsService. Each member forwards to a static Essentials
 * API and converts the result to the application's own models and enums. The only state the class
 * holds is the settable IsHighScalledDensity flag.
 */
using System;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core.Models.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JaltaLio.Mobile.Presentation.Core.Services
{
    public class EssentialsService : IEssentialsService
    {
        public bool IsConnectedToInternet =>
            Connectivity.NetworkAccess == NetworkAccess.Internet;

        public string InternetConnectionType =>
            Connectivity.NetworkAccess.ToString();

        /// <summary>
        /// Dividing raw pixels by density gives device-independent units; for example, 2400 px at
        /// density 3 gives 800.
        /// </summary>
        public double DisplayHeight =>
            DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

        public double DisplayWidth =>
            DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        
        public double DisplayDensity =>
            DeviceDisplay.MainDisplayInfo.Density;

        public bool IsFirstLaunchForCurrentVersion => Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentVersion;

        public VersionTrackingModel VersionTracking => new(Xamarin.Essentials.VersionTracking.CurrentBuild, Xamarin.Essentials.VersionTracking.CurrentVersion);

        /// <summary>
        /// Any platform that is not iOS, including an unknown one, is reported as Android.
        /// </summary>
        public Application.Core.Enums.RuntimeDevicePlatform DevicePlatform => DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS 
            ? Application.Core.Enums.RuntimeDevicePlatform.iOS
            : Application.Core.Enums.RuntimeDevicePlatform.Android;

        /// <summary>
        /// Idioms other than phone, tablet and desktop, such as watch or TV, map to None.
        /// </summary>
        public Application.Core.Enums.RuntimeDeviceIdiom DeviceIdiom =>
            DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Phone ? Application.Core.Enums.RuntimeDeviceIdiom.Phone :
            DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet ? Application.Core.Enums.RuntimeDeviceIdiom.Tablet :
            DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Desktop ? Application.Core.Enums.RuntimeDeviceIdiom.Desktop :
            Application.Core.Enums.RuntimeDeviceIdiom.None;

        public bool IsHighScalledDensity { get; set; }

        public Task CopyToClipboardAsync(string text) => 
            Clipboard.SetTextAsync(text);

        /// <summary>
        /// On the main thread the delegate runs inline, so it runs synchronously up to its first
        /// await. Otherwise it is marshalled, and the returned task completes when the delegate's
        /// task does.
        /// </summary>
        public Task<TResult> ExecuteInMainThread<TResult>(Func<Task<TResult>> funcTask)
        {
            return MainThread.IsMainThread ? funcTask() : MainThread.InvokeOnMainThreadAsync(funcTask);
        }

        public Task ExecuteInMainThread(Func<Task> funcTask)
        {
            return MainThread.IsMainThread ? funcTask() : MainThread.InvokeOnMainThreadAsync(funcTask);
        }

        /// <summary>
        /// Off the main thread this queues the action and returns before it runs, so the caller
        /// never sees the action's exceptions.
        /// </summary>
        public void ExecuteInMainThread(Action action)
        {
            if (MainThread.IsMainThread)
            {
                action();
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(action);
            }
        }

        /// <summary>
        /// An awaitable form of the Action overload: on the main thread it runs the action inline
        /// and returns a completed task, so an exception is thrown directly rather than stored in
        /// the task.
        /// </summary>
        public Task ExecuteInMainThreadAsync(Action action)
        {
            if (MainThread.IsMainThread)
            {
                action();
                return Task.CompletedTask;
            }

            return MainThread.InvokeOnMainThreadAsync(action);
        }

        public Task SendEmailAsync(string to, string subject, string body, IList<string> attachmentsFilePaths = null)
        {
            var message = new EmailMessage
            {
                To = new List<string> { to },
                Subject = subject,
                Body = body,
            };
            
            // A null or empty list leaves Attachments unset, and null paths are skipped rather
            // than turned into attachments.
            if (attachmentsFilePaths != null && attachmentsFilePaths.Any())
            {
                message.Attachments = attachmentsFilePaths.Where(x => x != null).Select(x => new EmailAttachment(x))
                    .ToList();
            }

            return Email.ComposeAsync(message);
        }

        public void OpenAppSettings() => AppInfo.ShowSettingsUI();
        /// <summary>
        /// Each typed overload returns the given default when the key has no stored value.
        /// </summary>
        public string PreferencesGet(string key, string defaultValue) => Preferences.Get(key, defaultValue);
        public bool PreferencesGet(string key, bool defaultValue) => Preferences.Get(key, defaultValue);
        public DateTime PreferencesGet(string key, DateTime defaultValue) => Preferences.Get(key, defaultValue);
        public int PreferencesGet(string key, int defaultValue) => Preferences.Get(key, defaultValue);
        public void PreferencesSet(string key, string value) => Preferences.Set(key, value);
        public void PreferencesSet(string key, bool value) => Preferences.Set(key, value);
        public void PreferencesSet(string key, DateTime value) => Preferences.Set(key, value);
        public void PreferencesSet(string key, int value) => Preferences.Set(key, value);
        /// <summary>
        /// Blocks the calling thread until the asynchronous secure-storage read completes, then
        /// returns its result.
        /// </summary>
        public string SecureStorageGet(string key) => SecureStorage.GetAsync(key).GetAwaiter().GetResult();
        /// <summary>
        /// Likewise waits for the asynchronous write to finish before returning.
        /// </summary>
        public void SecureStorageSet(string key, string value) => SecureStorage.SetAsync(key, value).GetAwaiter().GetResult();
    }
}
