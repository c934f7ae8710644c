using System;
using System.Collections.Generic;
using Zaltanix.Kernel;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// The one bus behind IMessageBus and IMessageBusGlobalSubscriber. Handlers are kept per event
    /// type, each once (the same method on the same object is not added again); Notify calls, in
    /// subscription order, those subscribed to that type.
    /// </summary>
    public class MessageBus : IMessageBusGlobalSubscriber
    {
        private readonly Dictionary<Type, List<Delegate>> _handlers = new Dictionary<Type, List<Delegate>>();

        public void Subscribe<T>(Action<T> handler) where T : IMessageBusEvent
        {
            List<Delegate> handlers;
            if (!_handlers.TryGetValue(typeof(T), out handlers))
            {
                handlers = new List<Delegate>();
                _handlers.Add(typeof(T), handlers);
            }

            if (!handlers.Contains(handler))
            {
                handlers.Add(handler);
            }
        }

        public void SubscribeToGlobalBus<T>(Action<T> handler) where T : IMessageBusEvent
        {
            Subscribe(handler);
        }

        /// <summary>
        /// Removes one subscription of the handler; a method group passed again counts as the same
        /// handler.
        /// </summary>
        public void UnSubscribeFromGlobalBus<T>(Action<T> handler) where T : IMessageBusEvent
        {
            List<Delegate> handlers;
            if (_handlers.TryGetValue(typeof(T), out handlers))
            {
                handlers.Remove(handler);
            }
        }

        public void Notify<T>(T ev) where T : IMessageBusEvent
        {
            List<Delegate> handlers;
            if (!_handlers.TryGetValue(typeof(T), out handlers))
            {
                return;
            }

            // A copy, so handlers may subscribe or unsubscribe while the event is delivered.
            foreach (Delegate handler in handlers.ToArray())
            {
                ((Action<T>)handler)(ev);
            }
        }
    }
}
