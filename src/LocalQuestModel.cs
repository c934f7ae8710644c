namespace zaltanix.idlechoco
{
    /// <summary>
    /// The player's progress on one quest or challenge, kept in the save.
    /// </summary>
    public class LocalQuestModel
    {
        /// <summary>
        /// Quest goal kinds, named as in the quests' goal_parameter[0].
        /// </summary>
        public enum eType
        {
            FARM_PLANTS,
            RESEARCH_AMOUNT,
            MONEY_SECOND,
            TOMATO_EVOLUTION,
            BIRD_CATCH_1,
            TRANSPORT_CAPACITY,
            FARM_TIER,
            EPIC_AMOUNT,
            LIFETIME_MONEY,
            UNLOCK_BANANA_FARM,
            BANANA_EVOLUTION,
            CASH_MONEY,
            INFINITY_SEEDS,
            COCONUT_EVOLUTION,
            UNLOCK_COCONUT_FARM,
            WATERMELON_EVOLUTION,
            UNLOCK_WATERMELON_FARM,
        }

        public string id;
        public string templateId;
        /// <summary>
        /// The goal kind as written in the data; type is rebuilt from it after a load.
        /// </summary>
        public string serializedType;
        public eType type;
        public int tier;
        public double progressValue;
        /// <summary>
        /// Best progress before a prestige reset it.
        /// </summary>
        public double highestProgressValue;
    }
}
