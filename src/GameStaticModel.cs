using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.corebase;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The game's data (Resources/Data/GameStaticModel.bytes). Members read from the data are
    /// snake_case fields; the rest are lookups over them and are not serialized. Lookups by id
    /// return null for an unknown id.
    /// </summary>
    public class GameStaticModel : IGameStaticModel
    {
        private const string KEY_LOCAL_USER_ID = "LocalUserId";

        /// <summary>
        /// In type_index order.
        /// </summary>
        public List<FarmStaticModel> farms;
        public List<ResearchStaticModel> researches;
        public List<ResearchStaticModel> premium_researches;
        /// <summary>
        /// The research tiers, numbered from 1.
        /// </summary>
        public List<int> research_tiers;
        /// <summary>
        /// The data's "boosters" list (the name boosters is the lookup by id below).
        /// </summary>
        [JsonProperty("boosters")]
        public List<BoosterStaticModel> booster_list;
        public List<InAppStaticModel> in_apps;
        public List<SaleStaticModel> sales;
        public List<SaleTierStaticModel> sale_tiers;
        /// <summary>
        /// One per sale, with the sale's id.
        /// </summary>
        public List<SaleInfoStaticModel> sale_infos;
        public List<QuestGroupStaticModel> quest_groups;
        public List<QuestStaticModel> quests;
        public GameConfigStaticModel game_config;

        /// <summary>
        /// The user id kept on this device; empty before the first register.
        /// </summary>
        [JsonIgnore]
        public string LocalUserId
        {
            get { return PlayerPrefs.GetString(KEY_LOCAL_USER_ID, string.Empty); }
        }

        [JsonIgnore]
        public List<int> researchTiers
        {
            get { return research_tiers; }
        }

        /// <summary>
        /// By in-app id, built from in_apps on each read.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, InAppStaticModel> inApps
        {
            get
            {
                Dictionary<string, InAppStaticModel> result = new Dictionary<string, InAppStaticModel>();
                for (int i = 0; i < in_apps.Count; i++)
                {
                    result[in_apps[i].id] = in_apps[i];
                }

                return result;
            }
        }

        /// <summary>
        /// By booster id, built from booster_list on each read.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, BoosterStaticModel> boosters
        {
            get
            {
                Dictionary<string, BoosterStaticModel> result = new Dictionary<string, BoosterStaticModel>();
                for (int i = 0; i < booster_list.Count; i++)
                {
                    result[booster_list[i].id] = booster_list[i];
                }

                return result;
            }
        }

        /// <summary>
        /// Ids of the farm researches.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> Researches
        {
            get
            {
                for (int i = 0; i < researches.Count; i++)
                {
                    yield return researches[i].id;
                }
            }
        }

        /// <summary>
        /// Ids of the premium researches.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> PremiumResearches
        {
            get
            {
                for (int i = 0; i < premium_researches.Count; i++)
                {
                    yield return premium_researches[i].id;
                }
            }
        }

        public GameConfigStaticModel GetGameConfig()
        {
            return game_config;
        }

        public BoosterStaticModel GetBooster(string id)
        {
            return booster_list.Find(booster => booster.id == id);
        }

        public InAppStaticModel GetInApp(string id)
        {
            return in_apps.Find(inApp => inApp.id == id);
        }

        public InAppStaticModel GetInAppBySku(string sku)
        {
            return in_apps.Find(inApp => inApp.sku == sku);
        }

        public SaleInfoStaticModel GetSaleInfo(string saleId)
        {
            return sale_infos.Find(saleInfo => saleInfo.id == saleId);
        }

        public SaleTierStaticModel GetSaleTier(string tierId)
        {
            return sale_tiers.Find(saleTier => saleTier.id == tierId);
        }

        public SaleStaticModel GetSale(string saleId)
        {
            return sales.Find(sale => sale.id == saleId);
        }

        public ResearchStaticModel GetResearch(string id)
        {
            return researches.Find(research => research.id == id);
        }

        public ResearchStaticModel GetPremiumResearch(string id)
        {
            return premium_researches.Find(research => research.id == id);
        }

        public FarmStaticModel GetFarmByTypeIndex(int typeIndex)
        {
            return farms.Find(farm => farm.type_index == typeIndex);
        }
    }
}
