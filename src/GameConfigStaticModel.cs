namespace zaltanix.idlechoco
{
    public class GameConfigStaticModel
    {
        /// <summary>
        /// Each ancient seed raises the infinity seed bonus by this fraction.
        /// </summary>
        public float ancient_seed_bonus;
        /// <summary>
        /// Silos allowed: [0] without the pro licence, [1] with it.
        /// </summary>
        public int[] max_silos;
        /// <summary>
        /// Price of the next silo, indexed by the silos already built.
        /// </summary>
        public double[] silo_prices;
        /// <summary>
        /// Seconds of offline income one silo stores.
        /// </summary>
        public float silo_duration;
        public double prestige_earned_divider;
        public double prestige_earned_exponent;
        /// <summary>
        /// Income bonus per infinity seed.
        /// </summary>
        public float infinity_seed_bonus;
        /// <summary>
        /// Income factor while the video power-up runs.
        /// </summary>
        public float video_power_up;
        /// <summary>
        /// Seconds one video adds to the power-up.
        /// </summary>
        public int video_power_up_duration;
        /// <summary>
        /// Most seconds the power-up can have left.
        /// </summary>
        public int max_video_power_up_duration;
        /// <summary>
        /// Seeds to earn before the prestige tutorial starts.
        /// </summary>
        public double tutorial_infinity_seeds;
        /// <summary>
        /// Lifetime money steps at which the rate popup is offered.
        /// </summary>
        public double[] app_review_total_money;
    }
}
