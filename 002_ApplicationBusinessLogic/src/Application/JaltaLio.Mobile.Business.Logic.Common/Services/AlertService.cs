/*
 * Wraps the platform alert provider so that dialogs, prompts, action sheets and toasts run on the
 * main thread with translated default texts. Each public method fills any missing title or button
 * text from the translation service. It then passes the provider call to
 * IEssentialsService.ExecuteInMainThread and returns the resulting task, so callers can await the
 * user's answer. Notifications are the exception: they go straight to the provider with no
 * main-thread hop.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;
using JaltaLio.Mobile.Application.Contracts.Services;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    internal class AlertService : IAlertService
    {
        private readonly IAlertServiceProvider _alertServiceProvider;
        private readonly IEssentialsService _essentialsService;
        private readonly ITranslationService _translationService;

        public AlertService(
            IAlertServiceProvider alertServiceProvider, 
            IEssentialsService essentialsService, 
            ITranslationService translationService)
        {
            _alertServiceProvider = alertServiceProvider;
            _essentialsService = essentialsService;
            _translationService = translationService;
        }

        /// <summary>
        /// Show discards the task from ExecuteInMainThread, so it returns at once without waiting
        /// for the dialog to close; use ShowAsync when the caller needs to wait.
        /// </summary>
        public void Show(string message, string title = null)
        {
            // Only null falls back to the translated app name; an empty string is passed through
            // as an empty title.
            title = title ?? _translationService.Translate(TranslationConstants.csAppName);

            _essentialsService.ExecuteInMainThread(() =>
            {
                return _alertServiceProvider.DisplayAlert(
                    title,
                    message,
                    _translationService.Translate(TranslationConstants.csOk));
            });
        }

        public Task ShowAsync(string message, string title = null)
        {
            title = title ?? _translationService.Translate(TranslationConstants.csAppName);

            return _essentialsService.ExecuteInMainThread(() =>
            {
                return _alertServiceProvider.DisplayAlert(
                    title,
                    message,
                    _translationService.Translate(TranslationConstants.csOk));
            });
        }

        /// <summary>
        /// Returns the provider's boolean answer from the two-button alert. The defaults are
        /// resolved inside the lambda, so these translation calls also run on the main thread.
        /// </summary>
        public Task<bool> ConfirmAsync(string message, string title = null, string accept = null, string cancel = null)
        {
            return _essentialsService.ExecuteInMainThread(() =>
            {
                return _alertServiceProvider.DisplayAlert(
                    title ?? _translationService.Translate(TranslationConstants.csAppName),
                    message,
                    accept ?? _translationService.Translate(TranslationConstants.csOk),
                    cancel ?? _translationService.Translate(TranslationConstants.csCancel));
            });
        }

        /// <summary>
        /// Returns the string the provider reports for the prompt. Unlike ConfirmAsync, the default
        /// accept text here is the Accept translation rather than Ok. maxLengh defaults to -1 and
        /// is forwarded unchanged.
        /// </summary>
        public Task<string> PromptAsync(
            string message, 
            enKeyboard keyboard, 
            string title = null, 
            string initialValue = null, 
            string accept = null, 
            string cancel = null,
            int maxLengh = -1)
        {
            title = title ?? _translationService.Translate(TranslationConstants.csAppName);
            accept = accept ?? _translationService.Translate(TranslationConstants.csAccept);
            cancel = cancel ?? _translationService.Translate(TranslationConstants.csCancel);

            return _essentialsService.ExecuteInMainThread(() => 
                _alertServiceProvider.DisplayPromptAsync(title, message, accept, cancel, null, maxLengh, keyboard, initialValue));
        }

        /// <summary>
        /// The returned string is whatever the provider reports for the chosen entry; the cancel
        /// text defaults to the translated Cancel, and the null argument goes to the provider as
        /// is.
        /// </summary>
        public Task<string> ShowActions(string[] actions, string cancelAction = null, string title = null)
        {
            title = title ?? _translationService.Translate(TranslationConstants.csAppName);
            cancelAction = cancelAction ?? _translationService.Translate(TranslationConstants.csCancel);

            return _essentialsService.ExecuteInMainThread(() => 
                _alertServiceProvider.DisplayActionSheet(title, cancelAction, null, actions));
        }

        public Task ShowToast(string text)
        {
            // The duration is hard-coded as 3000, and callers cannot change it.
            return _essentialsService.ExecuteInMainThread(() =>
                _alertServiceProvider.DisplayToastAsync(text, 3000));
        }

        public Task ShowNotificationAsync(
            string message, 
            string notificationId, 
            NotificationType notificationType,
            ICommand command = null)
        {
            // This call is not wrapped in ExecuteInMainThread, so it runs on whatever thread the
            // caller happens to be on.
            return _alertServiceProvider.ShowNotificationAsync(
                message, 
                notificationId, 
                notificationType, 
                command);
        }
    }
}
