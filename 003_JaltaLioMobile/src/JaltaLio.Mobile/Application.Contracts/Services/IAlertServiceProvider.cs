/*
 * Declares the display calls, which take title before message, the reverse of IAlertService's
 * order. Defaults are fixed here, such as "OK" and "Cancel" for prompts and 3000 ms for toasts,
 * while IAlertService's optional strings default to null.
 */
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    /// <summary>
    /// UI Alerts Service Use Only
    /// </summary>
    public interface IAlertServiceProvider
    {
        /// <summary>
        /// The two DisplayAlert overloads differ by the accept argument: the three-string form
        /// returns a plain Task, and the four-string form returns a bool.
        /// </summary>
        Task DisplayAlert(string title, string message, string cancel);

        Task<bool> DisplayAlert(
            string title,
            string message,
            string accept,
            string cancel);

        /// <summary>
        /// placeholder defaults to null but initialValue to an empty string. keyboard comes after
        /// maxLength here, not before title as in PromptAsync.
        /// </summary>
        Task<string> DisplayPromptAsync(
            string title,
            string message,
            string accept = "OK",
            string cancel = "Cancel",
            string placeholder = null,
            int maxLength = -1,
            enKeyboard keyboard = enKeyboard.Default,
            string initialValue = "");

        /// <summary>
        /// buttons is params, so options can be listed inline after title, cancel and destruction.
        /// </summary>
        Task<string> DisplayActionSheet(
            string title,
            string cancel,
            string destruction,
            params string[] buttons);

        Task ShowNotificationAsync(string message, string notificationId, NotificationType notificationType, ICommand command = null);

        /// <summary>
        /// durationMilliseconds defaults to 3000, which is three seconds.
        /// </summary>
        Task DisplayToastAsync(string message, int durationMilliseconds = 3000);
    }
}
