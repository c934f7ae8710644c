using Zaltanix.Messaging;

namespace zaltanix.ui.events
{
    /// <summary>
    /// Asks for the quit confirmation (TaskShowQuitDialog shows it).
    /// </summary>
    public class EventShowQuitDialog : IMessageBusEvent
    {
    }
}
