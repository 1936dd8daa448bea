/*
 * Declares a contract for device-level helpers: network state, version tracking, screen metrics,
 * device platform and idiom, clipboard, the app's settings page, main-thread dispatch, email,
 * typed key-value preferences and secure string storage.
 */
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// Essentials Service.
    /// Electronical Usefullness
    /// </summary>
    public interface IEssentialsService
    {
        bool IsConnectedToInternet { get; }

        bool IsFirstLaunchForCurrentVersion { get; }

        string InternetConnectionType { get; }

        VersionTrackingModel VersionTracking { get; }

        double DisplayHeight { get; }

        double DisplayWidth { get; }

        double DisplayDensity { get; }

        /// <summary>
        /// Unlike the other display values, this flag has a setter, so callers can change it.
        /// </summary>
        bool IsHighScalledDensity { get; set; }

        RuntimeDevicePlatform DevicePlatform { get; }

        RuntimeDeviceIdiom DeviceIdiom { get; }

        Task CopyToClipboardAsync(string text);

        void OpenAppSettings();

        Task ExecuteInMainThread(Func<Task> funcTask);

        /// <summary>
        /// The Action form here returns void, so callers cannot await it; ExecuteInMainThreadAsync
        /// takes the same Action and returns a Task.
        /// </summary>
        void ExecuteInMainThread(Action action);

        Task ExecuteInMainThreadAsync(Action action);

        Task<TResult> ExecuteInMainThread<TResult>(Func<Task<TResult>> funcTask);

        /// <summary>
        /// Only the recipient is required; subject and body default to empty strings and
        /// attachments to null.
        /// </summary>
        Task SendEmailAsync(string to, string subject = "", string body = "", IList<string> attachmentsFilePaths = null);

        void PreferencesSet(string key, string value);

        /// <summary>
        /// The type of the default value selects which getter overload runs.
        /// </summary>
        string PreferencesGet(string key, string defaultValue);

        int PreferencesGet(string key, int defaultValue);

        bool PreferencesGet(string key, bool defaultValue);

        void PreferencesSet(string key, bool value);

        void PreferencesSet(string key, int value);

        DateTime PreferencesGet(string key, DateTime defaultValue);

        void PreferencesSet(string key, DateTime value);

        /// <summary>
        /// Unlike the preference getters, this read takes no default value.
        /// </summary>
        string SecureStorageGet(string key);

        void SecureStorageSet(string key, string value);
    }
}
