using System;
using System.Collections.Generic;

namespace Kernel.HSM
{
    /// <summary>
    /// Synchronous publish/subscribe by message type.
    /// </summary>
    public static class MessageRouter
    {
        private static readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// Delivers the message, before returning, to the handlers subscribed to T when the call
        /// starts; a handler disposed during the delivery is skipped.
        /// </summary>
        public static void Publish<T>(T message)
        {
            Subscription[] handlers;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(T), out var list) || list.Count == 0)
                    return;

                handlers = list.ToArray();
            }

            foreach (var handler in handlers)
            {
                if (!handler.IsDisposed)
                    handler.Invoke(message);
            }
        }

        /// <summary>
        /// Subscribes the handler to messages of type T until the returned object is disposed.
        /// </summary>
        public static IDisposable Subscribe<T>(Action<T> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            var subscription = new Subscription(typeof(T), message => handler((T)message));
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(T), out var list))
                    _subscriptions[typeof(T)] = list = new List<Subscription>();

                list.Add(subscription);
            }

            return subscription;
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Type _type;

            public Subscription(Type type, Action<object> invoke)
            {
                _type = type;
                Invoke = invoke;
            }

            public Action<object> Invoke { get; }

            public bool IsDisposed { get; private set; }

            public void Dispose()
            {
                if (IsDisposed)
                    return;

                IsDisposed = true;
                lock (_subscriptions)
                {
                    if (_subscriptions.TryGetValue(_type, out var list))
                        list.Remove(this);
                }
            }
        }
    }
}
