/*
 * Logs through an injected ILogger. When file logging is switched on at construction, it also
 * echoes records to the console and appends them with a timestamp to logs.txt. File logging is on
 * for any non-production profile, and in production only when telemetry is enabled; that choice is
 * fixed for the instance's lifetime. All methods except LogDebug forward to the ILogger and then
 * build a file record through TrackRecord (message plus joined arguments) or TrackError (caller
 * name, message and exception text). Both helpers serialize their writes through one lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Contracts.Services.Logging;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Models.Settings;

namespace JaltaLio.Mobile.Presentation.Core.Services
{
    public sealed class LogService : ILogService
    {
        private const string csDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        private readonly bool _isFileLoggingActive;
        private readonly IEssentialsService _essentialsService;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ILogger _logger;

        public LogService(
            IEssentialsService essentialsService,
            IApplicationPreferences applicationPreferences,
            AppSettings appSettings,
            ILogger logger)
        {
            _essentialsService = essentialsService;
            _applicationPreferences = applicationPreferences;
            _logger = logger;
            // The condition reduces to "not production, or telemetry enabled"; the preference is
            // read only here, so changing it later doesn't affect this instance.
            if (appSettings.ApplicationProfile != enApplicationProfile.Production ||
                (appSettings.ApplicationProfile == enApplicationProfile.Production &&
                 applicationPreferences.EnableTelemetry))
            {
                SetupLoggingToFile();
                _isFileLoggingActive = true;
            }

        }
        /// <summary>
        /// Set only by SetupLoggingToFile, so it stays null when file logging is off; a direct
        /// Track call then still prints to the console, and the failed append is caught and its
        /// message printed.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Shared by TrackRecord and TrackError so that records from concurrent threads are
        /// appended one at a time; Track itself takes no lock.
        /// </summary>
        private readonly object _lockObject = new object();

        public void LogCritical(Exception ex, string message, object parameter, [CallerMemberName] string func = "")
        {
            _logger.LogCritical(ex, message, parameter);
            TrackError(message, ex, func);
        }

        public void LogError(string message, params object[] args)
        {
            _logger.LogError(message, args);
            TrackRecord(message, args);
        }

        public void LogError(string message, Exception ex, [CallerMemberName] string func = "")
        {
            _logger.LogError(ex, message);
            TrackError(message, ex, func);
        }

        public void LogError(Exception ex, string message, object parameter, [CallerMemberName] string func = "")
        {
            _logger.LogError(ex, message, parameter);
            TrackError(message, ex, func);
        }

        public void LogError(Exception ex, string message, params object[] args)
        {
            _logger.LogError(ex, message, args);
            TrackRecord(message, args);
        }

        public void LogError(Exception ex, string message, [CallerMemberName] string func = "")
        {
            _logger.LogError(ex, message);
            TrackError(message, ex, func);
        }

        public void LogWarning(Exception ex, string message, [CallerMemberName] string func = "")
        {
            _logger.LogWarning(ex, message);
            TrackError(message, ex, func);
        }

        public void LogWarning(string message, [CallerMemberName] string func = "")
        {
            _logger.LogWarning(message);
            TrackRecord(message);
        }

        public void LogWarning(string message, params object[] args)
        {
            _logger.LogWarning(message, args);
            TrackRecord(message, args);
        }

        /// <summary>
        /// This method skips the ILogger and writes only a file record, so it produces nothing when
        /// file logging is off; for example, func "Load" with message "start" gives "Load: start".
        /// </summary>
        public void LogDebug(string message = "", [CallerMemberName] string func = "")
        {
            string finalMessage;
            if (!string.IsNullOrEmpty(func))
            {
                finalMessage = $"{func}: {message}";
            }
            else
            {
                finalMessage = message ?? "";
            }

            TrackRecord(finalMessage);
        }

        public void LogInformation(string message, params object[] args)
        {
            // The args go only into the file record, not into the ILogger call.
            _logger.LogInformation(message);
            TrackRecord(message, args);
        }

        public void LogInformation(Exception ex, params object[] args)
        {
            // The exception's message serves as both the logged message and the record text.
            _logger.LogInformation(ex, ex.Message, args);
            TrackRecord(ex.Message, args);
        }

        public void LogTrace(string message, params object[] args)
        {
            _logger.LogTrace(message, args);
            TrackRecord(message, args);
        }

        public void Track(string record)
        {
            try
            {
                LogToConsole(record);
                // File.AppendAllText creates the file if it is missing. Each line is the local
                // time in the invariant format above, a space, then the record.
                File.AppendAllText(FilePath,
                    $"{DateTime.Now.ToString(csDateTimeFormat, DateTimeFormatInfo.InvariantInfo)} {record}{Environment.NewLine}");
            }
            catch (Exception ex)
            {
                // Write failures are caught here and reported to the console, so they don't
                // propagate to the logging caller.
                LogToConsole(ex.Message);
            }
        }

        private void TrackRecord(string message, params object[] args)
        {
            if (_isFileLoggingActive)
            {
                lock (_lockObject)
                {
                    // For example, message "Saved" with args 3 and "a" gives "Saved params:3,a";
                    // with no args or null args it gives just the message.
                    Track(args == null || args.Length == 0 ? message : $"{message} params:{string.Join(',', args)}");
                }
            }
        }

        private void TrackError(string message, Exception ex, string func)
        {
            if (_isFileLoggingActive)
            {
                lock (_lockObject)
                {
                    // With func "Load", message "Failed " and exception message "Timeout", the
                    // record is "Load: Failed Timeout", then a newline and the full exception
                    // text; without a func, a colon separates the message from the exception
                    // message.
                    Track(string.IsNullOrEmpty(func)
                        ? $"{message}:{ex.Message}{Environment.NewLine}{ex}"
                        : $"{func}: {message}{ex.Message}{Environment.NewLine}{ex}");
                }
            }
        }

        private static void LogToConsole(string record) => Console.WriteLine(record);

        private void SetupLoggingToFile()
        {
            // On iOS the file goes in Library, a sibling of the Documents folder; on other
            // platforms it goes directly into the MyDocuments folder.
            if (_essentialsService.DevicePlatform == RuntimeDevicePlatform.iOS)
            {
                var appPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                FilePath = Path.Combine(appPath, "..", "Library");
            }
            else
            {
                FilePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            FilePath = Path.Combine(FilePath, "logs.txt");

            if (string.IsNullOrEmpty(FilePath) && !File.Exists(FilePath))
            {
                using (File.Create(FilePath));
            }
        }
    }
}
