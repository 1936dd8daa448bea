/*
 * Declares publish-subscribe keyed by a message string and typed by a sender class and an optional
 * args type.
 */
namespace JaltaLio.Mobile.Application.Contracts.Services.Messages
{
    public interface IMessagingService
    {
        void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;

        void Send<TSender>(TSender sender, string message) where TSender : class;

        /// <summary>
        /// source defaults to null.
        /// </summary>
        void Subscribe<TSender, TArgs>(
            object subscriber,
            string message,
            System.Action<TSender, TArgs> callback,
            TSender source = null) where TSender : class;

        void Subscribe<TSender>(
            object subscriber,
            string message,
            System.Action<TSender> callback,
            TSender source = null) where TSender : class;

        /// <summary>
        /// Takes the same sender and args type arguments and message string as Subscribe, but no
        /// callback.
        /// </summary>
        void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;

        void Unsubscribe<TSender>(object subscriber, string message) where TSender : class;
    }
}
