/*
 * Keeps sales in a dictionary keyed by id for lookup, registration and removal; an unknown id
 * finds null and removing one does nothing.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.Core.Game.Base.Warehouses
{
    /// <summary>
    /// The sales known to the game, by sale id.
    /// </summary>
    public class SalesWarehouse : IWarehouse<ISale>
    {
        private readonly Dictionary<string, ISale> _sales = new Dictionary<string, ISale>();

        public ISale Find(string id)
        {
            ISale sale;
            _sales.TryGetValue(id, out sale);
            return sale;
        }

        public void RegisterAndResolve(string id, ISale item)
        {
            // The indexer replaces an already registered id rather than throwing, so registering
            // twice keeps the last sale.
            _sales[id] = item;
        }

        public void Unregister(string id)
        {
            _sales.Remove(id);
        }
    }
}
