using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The player's boosters (main menu booster inventory button): each booster of the data with
    /// the amount owned, to be used from here.
    /// </summary>
    public class BoosterInventoryPopup : IdleChocoBasicPopup
    {
        public BoosterInventoryWidget[] boosterWidgets;

        [Inject] private GameStaticModel _gameStaticModel;

        public void OnInAnimationStart()
        {
            int index = 0;
            foreach (BoosterStaticModel boosterStaticModel in _gameStaticModel.boosters.Values)
            {
                boosterWidgets[index].SetBoosterStaticModel(boosterStaticModel);
                boosterWidgets[index].Show();
                index++;
            }
        }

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
