namespace Zaltanix.Messaging
{
    /// <summary>
    /// Marks a class as an event that can travel on the message bus.
    /// </summary>
    public interface IMessageBusEvent
    {
    }
}
