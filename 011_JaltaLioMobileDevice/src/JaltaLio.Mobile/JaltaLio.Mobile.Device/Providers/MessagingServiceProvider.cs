/*
 * Keeps every subscription in one locked list and, on send, calls each callback whose key matches.
 * A key is built from the message text, the sender's static generic type and the argument type, so
 * senders and subscribers must use exactly the same type arguments. Callbacks run synchronously on
 * the sending thread, outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaLio.Mobile.Application.Contracts.Services.Messages;

namespace JaltaLio.Mobile.Device.Providers
{
    /// <summary>
    /// In-process publish/subscribe: a message is keyed by its name, the sender type and the argument type.
    /// </summary>
    public class MessagingServiceProvider : IMessagingService
    {
        /// <summary>
        /// Duplicates are allowed: subscribing twice with the same key gives two calls per send.
        /// </summary>
        private readonly List<(object Subscriber, string Key, Action<object, object> Callback)> _subscriptions = new();

        public void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Publish(Key<TSender>(message, typeof(TArgs)), sender, args);

        public void Send<TSender>(TSender sender, string message) where TSender : class
            => Publish(Key<TSender>(message, null), sender, null);

        public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add(subscriber, Key<TSender>(message, typeof(TArgs)), (s, a) =>
            {
                // With a source given, only sends from that exact instance reach the callback.
                if (source == null || ReferenceEquals(source, s)) callback((TSender)s, (TArgs)a);
            });

        public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Add(subscriber, Key<TSender>(message, null), (s, a) =>
            {
                if (source == null || ReferenceEquals(source, s)) callback((TSender)s);
            });

        public void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove(subscriber, Key<TSender>(message, typeof(TArgs)));

        public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Remove(subscriber, Key<TSender>(message, null));

        /// <summary>
        /// Message "Saved" from type Ns.Foo with int args gives "Saved|Ns.Foo|System.Int32";
        /// without args the last part is empty.
        /// </summary>
        private static string Key<TSender>(string message, Type argsType) => $"{message}|{typeof(TSender).FullName}|{argsType?.FullName}";

        private void Add(object subscriber, string key, Action<object, object> callback)
        {
            lock (_subscriptions) _subscriptions.Add((subscriber, key, callback));
        }

        private void Remove(object subscriber, string key)
        {
            // Removes all entries for that subscriber and key, duplicates included.
            lock (_subscriptions) _subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber) && s.Key == key);
        }

        private void Publish(string key, object sender, object args)
        {
            Action<object, object>[] callbacks;
            // Callbacks are copied out under the lock, so a callback that subscribes or
            // unsubscribes does not change the list being iterated; such changes apply from the
            // next send.
            lock (_subscriptions) callbacks = _subscriptions.Where(s => s.Key == key).Select(s => s.Callback).ToArray();
            foreach (var callback in callbacks) callback(sender, args);
        }
    }
}
