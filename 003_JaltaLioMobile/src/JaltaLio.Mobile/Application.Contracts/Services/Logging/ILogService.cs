/*
 * Declares logging at levels from trace to critical, plus a log file path and a Track call.
 * Overloads with a CallerMemberName parameter fill func with the calling member's name when it is
 * omitted.
 */
using System;
using System.Runtime.CompilerServices;

namespace JaltaLio.Mobile.Application.Contracts.Services.Logging
{
    public interface ILogService
    {
        string FilePath { get; }

        void LogCritical(Exception ex, string message, object parameter, [CallerMemberName] string func = "");

        /// <summary>
        /// Overloads with params object[] args have no func parameter, so they do not record the
        /// caller's name.
        /// </summary>
        void LogError(string message, params object[] args);

        /// <summary>
        /// This overload and LogError(Exception, string) differ only in the order of their
        /// arguments.
        /// </summary>
        void LogError(string message, Exception ex, [CallerMemberName] string func = "");

        /// <summary>
        /// Takes a single object parameter before the optional func, unlike the params forms.
        /// </summary>
        void LogError(Exception ex, string message, object parameter, [CallerMemberName] string func = "");

        void LogError(Exception ex, string message, params object[] args);

        void LogError(Exception ex, string message, [CallerMemberName] string func = "");

        void LogWarning(Exception ex, string message, [CallerMemberName] string func = "");

        void LogWarning(string message, [CallerMemberName] string func = "");

        void LogWarning(string message, params object[] args);

        void LogDebug(string message, [CallerMemberName] string func = "");

        void LogInformation(string message, params object[] args);

        void LogInformation(Exception ex, params object[] args);

        void LogTrace(string message, params object[] args);

        /// <summary>
        /// Takes one string record and has no level or exception.
        /// </summary>
        void Track(string record);
    }
}
