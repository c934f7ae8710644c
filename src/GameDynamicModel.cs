using System.Collections.Generic;
using Newtonsoft.Json;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The player's server-side data (Resources/Data/GameDynamicModel.bytes for a new user):
    /// sales on offer, premium researches bought, booster items owned and quest states.
    /// </summary>
    public class GameDynamicModel : IGameDynamicModel
    {
        [Inject] private IWarehouse<ISale> _salesWarehouse;

        /// <summary>
        /// By sale id.
        /// </summary>
        public Dictionary<string, SaleDynamicModel> sales = new Dictionary<string, SaleDynamicModel>();
        /// <summary>
        /// Premium researches bought, by research id.
        /// </summary>
        public Dictionary<string, ResearchDynamicModel> premiumResearches = new Dictionary<string, ResearchDynamicModel>();
        /// <summary>
        /// Booster items owned, amount by booster id.
        /// </summary>
        public Dictionary<string, int> items = new Dictionary<string, int>();
        /// <summary>
        /// Quest states kept by the server, by quest id.
        /// </summary>
        public Dictionary<string, QuestDynamicModel> quests = new Dictionary<string, QuestDynamicModel>();

        [JsonIgnore]
        public IEnumerable<string> Sales
        {
            get { return sales.Keys; }
        }

        /// <summary>
        /// Puts the sales this model holds into the sales warehouse.
        /// </summary>
        public void Init()
        {
            RefreshWarehouses();
        }

        /// <summary>
        /// Registers in the sales warehouse each sale of this model that it does not hold yet.
        /// </summary>
        public void RefreshWarehouses()
        {
            foreach (KeyValuePair<string, SaleDynamicModel> entry in sales)
            {
                if (_salesWarehouse.Find(entry.Key) == null)
                {
                    Sale sale = new Sale();
                    sale.AssociateWith(entry.Value);
                    _salesWarehouse.RegisterAndResolve(entry.Key, sale);
                }
            }
        }

        /// <summary>
        /// Null when no sale has that id.
        /// </summary>
        public SaleDynamicModel GetSale(string saleId)
        {
            SaleDynamicModel sale;
            sales.TryGetValue(saleId, out sale);
            return sale;
        }

        public void RemoveSale(string saleId)
        {
            sales.Remove(saleId);
        }
    }
}
