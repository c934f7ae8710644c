namespace zaltanix.idlechoco
{
    public class BoosterStaticModel
    {
        /// <summary>
        /// Boosters by id. The main menu's booster widgets are in this order.
        /// </summary>
        public enum eBoosterId
        {
            BOLT_2,
            BOLT_4,
            BOLT_50,
            ULTRA_CAT,
        }

        /// <summary>
        /// One of the eBoosterId names.
        /// </summary>
        public string id;
        public string icon;
        /// <summary>
        /// Income factor while the booster runs (bolts add up); 0 for ULTRA_CAT, which instead
        /// lets taps cost no resistance.
        /// </summary>
        public float bonus;
        /// <summary>
        /// Seconds the booster runs once used.
        /// </summary>
        public float duration;
    }
}
