namespace zaltanix.idlechoco
{
    /// <summary>
    /// The player's boosters (main menu booster inventory button).
    /// </summary>
    public class BoosterInventoryPopup : IdleChocoBasicPopup
    {
        /// <summary>
        /// The value bonus of the bolt boosters together: bolts add up while they run at once
        /// (FarmSystem's temporary value bonus), so this is the most they give.
        /// </summary>
        public static float GetTotalBoosterValueBonus(GameStaticModel gameStaticModel)
        {
            return gameStaticModel.GetBooster(BoosterStaticModel.eBoosterId.BOLT_2.ToString()).bonus
                + gameStaticModel.GetBooster(BoosterStaticModel.eBoosterId.BOLT_4.ToString()).bonus
                + gameStaticModel.GetBooster(BoosterStaticModel.eBoosterId.BOLT_50.ToString()).bonus;
        }
    }
}
