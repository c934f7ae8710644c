using System;

namespace Zaltanix.Messaging
{
    public interface IMessageBus
    {
        void Subscribe<T>(Action<T> handler) where T : IMessageBusEvent;

        /// <summary>
        /// Delivers the event to every handler subscribed to events of type T.
        /// </summary>
        void Notify<T>(T ev) where T : IMessageBusEvent;
    }
}
