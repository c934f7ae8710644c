using System;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A research as owned by a farm (or game-wide for premium researches): its data and its level.
    /// </summary>
    public class ResearchModel
    {
        public ResearchModel(ResearchDynamicModel dynamicModel, ResearchStaticModel staticModel)
        {
            this.dynamicModel = dynamicModel;
            this.staticModel = staticModel;
        }

        public ResearchDynamicModel dynamicModel { get; private set; }
        public ResearchStaticModel staticModel { get; private set; }

        public string templateId
        {
            get { return dynamicModel.templateId; }
        }

        public int level
        {
            get { return dynamicModel.level; }
            set { dynamicModel.level = value; }
        }

        public int tier
        {
            get { return staticModel.tier; }
        }

        public ResearchStaticModel.eResearchType type
        {
            get { return staticModel.type; }
        }

        /// <summary>
        /// Price of buying the level after <paramref name="level"/>: prices[0] grown by prices[1]
        /// once per level. Example: [100, 1.5] costs 100, 150, 225...
        /// </summary>
        public static double GetPrice(double[] prices, int level)
        {
            return Math.Floor(prices[0] * Math.Pow(prices[1], level));
        }

        /// <summary>
        /// What one level gives, as the research's description shows it: a factor for the "_IT"
        /// types, an amount for the types that add units (taps, plants, vehicles, seconds), and a
        /// percentage for the rest.
        /// </summary>
        public object GetDescriptionValue()
        {
            switch (staticModel.type)
            {
                case ResearchStaticModel.eResearchType.FRUIT_VALUE_MULT_IT:
                case ResearchStaticModel.eResearchType.MAX_TAP_VALUE_MULT_IT:
                case ResearchStaticModel.eResearchType.MAX_TAP_VALUE_INCR:
                case ResearchStaticModel.eResearchType.MAX_RESISTANCE:
                case ResearchStaticModel.eResearchType.PLANTS_INCR_PER_MIN:
                case ResearchStaticModel.eResearchType.MAX_VEHICLES:
                case ResearchStaticModel.eResearchType.HOLD_TAP_PLANTS:
                case ResearchStaticModel.eResearchType.VIDEO_POWER_UP_TIME_INCR:
                case ResearchStaticModel.eResearchType.MAX_VIDEO_POWER_UP:
                case ResearchStaticModel.eResearchType.SILO_DURATION_INCR:
                    return staticModel.bonus_per_level;
                default:
                    return Math.Round(Math.Abs(staticModel.bonus_per_level) * 100, 1);
            }
        }
    }
}
