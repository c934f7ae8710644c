using Zaltanix.Messaging;

namespace zaltanix.kernel
{
    /// <summary>
    /// Sent when the local user has logged in or registered on the server.
    /// </summary>
    public class LoginOkEvent : IMessageBusEvent
    {
    }
}
