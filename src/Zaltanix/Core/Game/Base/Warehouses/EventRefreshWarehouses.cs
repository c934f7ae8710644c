using Zaltanix.Messaging;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// Asks for the dynamic model's warehouses to be rebuilt.
    /// </summary>
    public class EventRefreshWarehouses : IMessageBusEvent
    {
    }
}
