using TMPro;
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The popup offering the next farm, by its type index, at its price. Bought, the farm joins
    /// as a loaded one does, as a starter farm, and the map, the plant bars and the quest and
    /// achievement progress follow.
    /// </summary>
    public class BuyFarmPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI farmLabel;
        public PriceButton buyButton;

        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private GameController _gameController;
        [Inject] private MapSystem _mapSystem;
        [Inject] private MenuProvider _menuProvider;

        public int farmTypeIndex { get; private set; }

        /// <summary>
        /// Keeps the farm type index and shows that farm's name and price.
        /// </summary>
        public void SetFarmTypeIndex(int newFarmTypeIndex)
        {
            farmTypeIndex = newFarmTypeIndex;
            FarmStaticModel staticModel = _gameStaticModel.GetFarmByTypeIndex(farmTypeIndex);
            farmLabel.text = Language.Get(staticModel.id, "FARMS");
            buyButton.SetPrice(staticModel.price);
            buyButton.Refresh();
        }

        /// <summary>
        /// The button follows the money while the popup is open.
        /// </summary>
        private void Update()
        {
            buyButton.Refresh();
        }

        public void OnBuyButtonClick()
        {
            buyButton.Refresh();
            if (buyButton.state != PriceButton.eButtonState.ENABLED)
            {
                return;
            }

            _gameController.model.currentMoney -= buyButton.price;
            _gameController.AddSaveFarm(farmTypeIndex, SaveModel.CreateStarterFarm());
            _mapSystem.RefreshMap();
            _menuProvider.GetMenuNow<MainMenu>("MainMenu").RefreshPlantBarWidgets();
            _gameController.RefreshQuestProgress();
            _gameController.RefreshAchievementsProgress();
            Hide();
        }
    }
}
