using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A drone flying over the map. Caught by a tap, it counts in dronesCaught (and the bird
    /// quest) and pays a minute of the farms' earnings, raised by the crow reward research, then
    /// leaves.
    /// </summary>
    public class DroneController : MonoBehaviour
    {
        private const double REWARD_EARNING_SECONDS = 60d;

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private DroneSystem _droneSystem;

        public void OnDroneClick()
        {
            GameModel model = _gameController.model;
            model.dronesCaught++;
            double reward = _farmSystem.GetMoneyEarningsWithMinimum() * REWARD_EARNING_SECONDS * (1 + model.crowRewardBonusMultiplier);
            model.AddMoney(reward);
            _gameController.IncreaseQuestProgress(LocalQuestModel.eType.BIRD_CATCH_1);
            _droneSystem.RemoveDrone();
        }
    }
}
