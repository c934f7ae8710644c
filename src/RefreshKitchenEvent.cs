using Zaltanix.Messaging;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Sent by MapSystem once it has rebuilt the kitchens, so holders of a CookingController find
    /// the new one.
    /// </summary>
    public class RefreshKitchenEvent : IMessageBusEvent
    {
    }
}
