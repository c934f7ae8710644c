using System;
using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    /// <summary>
    /// The message bus seen by game code that also subscribes and unsubscribes to the global bus.
    /// </summary>
    public interface IMessageBusGlobalSubscriber : IMessageBus
    {
        void SubscribeToGlobalBus<T>(Action<T> handler) where T : IMessageBusEvent;

        void UnSubscribeFromGlobalBus<T>(Action<T> handler) where T : IMessageBusEvent;
    }
}
