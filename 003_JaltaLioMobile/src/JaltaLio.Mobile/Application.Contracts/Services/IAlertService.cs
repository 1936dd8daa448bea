/*
 * Declares the app-facing dialog calls: plain and awaited messages, yes/no confirmation, text
 * prompts, action pickers, toasts and notifications. Optional strings default to null.
 */
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// UI Alerts Service
    /// </summary>
    public interface IAlertService
    {
        void Show(string message, string title = null);

        Task ShowAsync(string message, string title = null);

        /// <summary>
        /// The result is a bool, so a confirmation reports only whether it was accepted.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = null, string accept = null, string cancel = null);

        /// <summary>
        /// maxLengh defaults to -1. Named arguments must use this exact spelling.
        /// </summary>
        Task<string> PromptAsync(string message,
            enKeyboard keyboard = enKeyboard.Default,
            string title = null,
            string initialValue = null,
            string accept = null,
            string cancel = null,
            int maxLengh = -1);

        Task<string> ShowActions(string[] actions, string cancelAction = null, string title = null);

        Task ShowToast(string text);

        /// <summary>
        /// Has the same signature as the provider's ShowNotificationAsync, including the optional
        /// ICommand.
        /// </summary>
        Task ShowNotificationAsync(string message, string notificationId, NotificationType notificationType, ICommand command = null);
    }
}
