using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls.gachas
{
    /// <summary>
    /// Sent after a gacha call succeeded (its rewards changed the dynamic model's warehouses).
    /// </summary>
    public class EventGachaCallSuccessful : IMessageBusEvent
    {
    }
}
