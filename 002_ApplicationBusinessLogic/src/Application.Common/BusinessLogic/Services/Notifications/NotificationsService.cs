/*
 * Shows translated notifications for order, reader and inventory-audit events, each after a delay
 * and each suppressible by its id. Every public Show method translates a fixed key and, where an
 * order name is given, formats it into the text. It then starts ShowNotificationAsync without
 * awaiting it, so the caller returns at once. The translation key also serves as the notification
 * id. The ignored list in application preferences matches against these ids, and
 * AddNotificationToIgnoredList adds to that same list.
 */
using System;
using System.Threading.Tasks;
using JaltaLio.Mobile.Application.Contracts.Services;
using JaltaLio.Mobile.Application.Core;
using JaltaLio.Mobile.Application.Core.Enums.Notifications;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Notifications
{
    public class NotificationsService : INotificationsService
    {
        private readonly IAlertService _alertService;
        private readonly IApplicationPreferences _applicationPreferences;
        private readonly ITranslationService _translationService;

        public NotificationsService(
            IAlertService alertService,
            IApplicationPreferences applicationPreferences,
            ITranslationService translationService)
        {
            _alertService = alertService;
            _applicationPreferences = applicationPreferences;
            _translationService = translationService;
        }

        /// <summary>
        /// Waits first and checks the ignored list afterwards, so a key added during the delay
        /// still suppresses the notification. The default delay is one second, and some callers
        /// pass 1.8, 1.2 or 0.2 seconds. When a command is given, it is passed to the alert service
        /// unchanged.
        /// </summary>
        private async Task ShowNotificationAsync(string message, string notificationId, NotificationType notificationType, System.Windows.Input.ICommand command = null, double delayInSeconds = 1)
        {
            // Callers do not await this task, so the delay only postpones the alert and never
            // blocks the calling method.
            await Task.Delay(TimeSpan.FromSeconds(delayInSeconds));

            // Matching is on the exact id string, so an ignored key must equal the translation
            // constant used when showing.
            if (_applicationPreferences.IgnoredNotificationsList.Contains(notificationId))
            {
                return;
            }

            await _alertService.ShowNotificationAsync(message, notificationId, notificationType, command);
        }

        /// <summary>
        /// Only keys equal to one of the translation constants used as ids below change which
        /// notifications this class shows.
        /// </summary>
        public void AddNotificationToIgnoredList(string notificationKey)
        {
            _applicationPreferences.AddIgnoredNotificationKey(notificationKey);
        }

        /// <summary>
        /// orderName fills the {0} placeholder in the translated text. The 1.8-second delay holds
        /// this notification back the longest of all.
        /// </summary>
        public void ShowNotificationOrderIsCreated(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderIsCreated), orderName), 
                TranslationConstants.csOrderIsCreated, NotificationType.Success, delayInSeconds: 1.8).SafeFireAndForget();
        }

        public void ShowNotificationOrderIsShipped(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderIsShipped), orderName), 
                TranslationConstants.csOrderIsShipped, NotificationType.Success).SafeFireAndForget();
        }

        /// <summary>
        /// Uses a 1.2-second delay instead of the default one second.
        /// </summary>
        public void ShowNotificationOrderIsUpdated(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderIsUpdated), orderName), 
                TranslationConstants.csOrderIsUpdated, NotificationType.Success, delayInSeconds: 1.2).SafeFireAndForget();
        }

        public void ShowNotificationOrderPassedShippingQC(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderPassedShippingQC), orderName), 
                TranslationConstants.csOrderPassedShippingQC, NotificationType.Success).SafeFireAndForget();
        }

        public void ShowNotificationOrderMarkedShippingQC(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderMarkedShippingQC), orderName),
                TranslationConstants.csOrderMarkedShippingQC, NotificationType.Success).SafeFireAndForget();
        }

        public void ShowNotificationOrderIsMarkedReceivingQC(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderIsMarkedAsReceivingQC), orderName),
                TranslationConstants.csOrderIsMarkedAsReceivingQC, NotificationType.Success).SafeFireAndForget();
        }

        public void ShowNotificationOrderPassedReceivingQC(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderPassedReceivingQC), orderName),
                TranslationConstants.csOrderPassedReceivingQC, NotificationType.Success).SafeFireAndForget();
        }

        public void ShowNotificationOrderMarkedCompleted(string orderName)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderIsMarkedAsCompleted), orderName),
                TranslationConstants.csOrderIsMarkedAsCompleted, NotificationType.Success).SafeFireAndForget();
        }

        /// <summary>
        /// The only reader notification built without string.Format, so the translated text is
        /// shown exactly as returned.
        /// </summary>
        public void ShowNotificationReaderIsConnected()
        {
            ShowNotificationAsync(_translationService.Translate(TranslationConstants.csReaderIsConnected),
                TranslationConstants.csReaderIsConnected, NotificationType.Success).SafeFireAndForget();
        }

        /// <summary>
        /// With no arguments, string.Format returns the translated text unchanged when it has no
        /// format items. A text containing braces would make it throw inside this method, before
        /// any task starts.
        /// </summary>
        public void ShowNotificationReaderIsDisconnected()
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csReaderIsNotConnected)),
                TranslationConstants.csReaderIsNotConnected, NotificationType.Success).SafeFireAndForget();
        }

        /// <summary>
        /// The only reader notification of Error type.
        /// </summary>
        public void ShowNotificationReaderConnectionLost()
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csReaderConnectionLost)),
                TranslationConstants.csReaderConnectionLost, NotificationType.Error).SafeFireAndForget();
        }

        /// <summary>
        /// The only method that forwards a command, which the alert service receives together with
        /// the notification.
        /// </summary>
        public void ShowNotificationOrderProductsListEmpty(System.Windows.Input.ICommand command)
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csAddTheProductsFirst)),
            TranslationConstants.csAddTheProductsFirst, NotificationType.Error, command).SafeFireAndForget();
        }

        public void ShowNotificationOrderNameIsNotUnique()
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csOrderNameIsNotUnique)),
                TranslationConstants.csOrderNameIsNotUnique, NotificationType.Error).SafeFireAndForget();
        }

        public void ShowNotificationOrderSelectDestinationFirst()
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csSelectDestinationFirst)),
                TranslationConstants.csSelectDestinationFirst, NotificationType.Error).SafeFireAndForget();
        }

        public void ShowNotificationToRemoveExcessedtags()
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csPleaseRemoveExcessedTagsFirst)),
                TranslationConstants.csPleaseRemoveExcessedTagsFirst, NotificationType.Error).SafeFireAndForget();
        }

        /// <summary>
        /// Shown after only 0.2 seconds, the shortest delay used in this class.
        /// </summary>
        public void ShowNotificationInventoryAuditSuccess()
        {
            ShowNotificationAsync(string.Format(_translationService.Translate(TranslationConstants.csInventoryAuditFinished)),
                TranslationConstants.csInventoryAuditFinished, NotificationType.Success, delayInSeconds: 0.2).SafeFireAndForget();
        }
    }
}
