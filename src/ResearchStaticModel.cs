namespace zaltanix.idlechoco
{
    public class ResearchStaticModel
    {
        /// <summary>
        /// The stat a research raises. FarmSystem.RefreshFarm walks the values 0 to 25 in this
        /// order.
        /// </summary>
        public enum eResearchType
        {
            FRUITS_MULT,
            FRUIT_VALUE_MULT,
            FRUIT_VALUE_MULT_IT,
            TAP_VALUE_MULT,
            MAX_TAP_VALUE_INCR,
            MAX_TAP_VALUE_MULT_IT,
            MAX_PLANTS_MULT,
            RESISTANCE_REGEN_MULT,
            MAX_RESISTANCE,
            PLANTS_INCR_PER_MIN,
            VEHICLE_CAPACITY_MULT,
            MAX_VEHICLES,
            HOLD_TAP_PLANTS,
            PLANTS_PER_MIN_MULT,
            VIDEO_POWER_UP_TIME_INCR,
            MAX_VIDEO_POWER_UP,
            BUILDING_COST_MULT,
            VEHICLE_COST_MULT,
            RESEARCH_COST_MULT,
            SILO_DURATION_INCR,
            PLANTS_PER_MIN_MULT_NOT_PLAYING,
            INFINITY_SEED_BONUS_INCR,
            INFINITY_SEED_EARNED_MULT,
            CROW_REWARD_BONUS_MULT,
            PRO_LICENSE,
            MULTI_FARM_TAP,
        }

        public string id;
        public string icon;
        /// <summary>
        /// The in-app that sells this premium research; empty for farm researches.
        /// </summary>
        public string in_app;
        public eResearchType type;
        public int tier;
        public int max_level;
        /// <summary>
        /// Bonus of each level: added per level, or for the "_IT" types raised to the level.
        /// </summary>
        public double bonus_per_level;
        /// <summary>
        /// Per farm type index: [price of level 0, growth per level] (see ResearchModel.GetPrice).
        /// </summary>
        public double[][] prices;
    }
}
