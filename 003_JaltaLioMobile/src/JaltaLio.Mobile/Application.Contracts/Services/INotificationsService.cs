/*
 * Declares named notifications for order status changes, order validation problems, reader
 * connection state, excess tags and inventory audit success. It also declares a call that adds a
 * key to the ignored list.
 */
using System.Windows.Input;

namespace JaltaLio.Mobile.Application.Contracts.Services
{
    public interface INotificationsService
    {
        /// <summary>
        /// Takes a string key, the same type as IApplicationPreferences.AddIgnoredNotificationKey.
        /// </summary>
        void AddNotificationToIgnoredList(string notificationKey);

        /// <summary>
        /// Each order status method takes only the order name.
        /// </summary>
        void ShowNotificationOrderIsCreated(string orderName);

        void ShowNotificationOrderIsUpdated(string orderName);

        void ShowNotificationOrderPassedShippingQC(string orderName);

        void ShowNotificationOrderMarkedShippingQC(string orderName);

        void ShowNotificationOrderIsShipped(string orderName);

        void ShowNotificationOrderIsMarkedReceivingQC(string orderName);

        void ShowNotificationOrderPassedReceivingQC(string orderName);

        void ShowNotificationOrderMarkedCompleted(string orderName);

        /// <summary>
        /// The only notification here that takes an ICommand.
        /// </summary>
        void ShowNotificationOrderProductsListEmpty(ICommand command);

        void ShowNotificationOrderNameIsNotUnique();

        void ShowNotificationOrderSelectDestinationFirst();

        void ShowNotificationReaderIsConnected();

        void ShowNotificationReaderIsDisconnected();

        void ShowNotificationReaderConnectionLost();

        void ShowNotificationToRemoveExcessedtags();

        /// <summary>
        /// Inventory Audit
        /// </summary>
        void ShowNotificationInventoryAuditSuccess();
    }
}
