using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The evolution popup of one farm: its level, its fruit's value and the next one's, the price
    /// to discover the next fruit and the price to evolve to the next level (both clamped at the
    /// last level, as MainMenu's evolve alert is). Evolving needs the next level's fruit discovered.
    /// </summary>
    public class EvolutionPopup : FarmPopup
    {
        public TextMeshProUGUI levelLabel;
        public TextMeshProUGUI fruitLabel;
        public TextMeshProUGUI nextFruitLabel;
        public PriceButton discoverButton;
        public PriceButton evolveButton;

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;

        private int lastLevel
        {
            get { return farmModel.staticModel.fruit_values.Length - 1; }
        }

        public void OnInAnimationStart()
        {
            Refresh();
        }

        private void Refresh()
        {
            FarmStaticModel staticModel = farmModel.staticModel;
            int level = farmModel.dynamicModel.level;
            int nextLevel = Mathf.Min(level + 1, lastLevel);
            levelLabel.text = string.Format(Language.Get("UI_EVOLUTION_POPUP_LEVEL", "UI"), level + 1);
            fruitLabel.text = string.Format(Language.Get("UI_EVOLUTION_POPUP_FRUIT", "UI"), staticModel.fruit_values[level].ToDotSeparated());
            nextFruitLabel.text = level < lastLevel ? string.Format(Language.Get("UI_EVOLUTION_POPUP_NEXT_FRUIT", "UI"), staticModel.fruit_values[nextLevel].ToDotSeparated()) : string.Empty;
            discoverButton.SetPrice(staticModel.discover_prices[Mathf.Min(farmModel.fruitLevelDiscovered + 1, lastLevel)]);
            evolveButton.SetPrice(staticModel.evolve_prices[nextLevel]);
            RefreshButtons();
        }

        /// <summary>
        /// The buttons follow the money while the popup is open.
        /// </summary>
        private void Update()
        {
            if (farmModel != null)
            {
                RefreshButtons();
            }
        }

        /// <summary>
        /// Completed at the last level; evolving is disabled until the next level's fruit is
        /// discovered.
        /// </summary>
        private void RefreshButtons()
        {
            int level = farmModel.dynamicModel.level;
            discoverButton.Refresh(farmModel.fruitLevelDiscovered >= lastLevel ? PriceButton.eButtonState.COMPLETED : PriceButton.eButtonState.NONE);
            if (level >= lastLevel)
            {
                evolveButton.Refresh(PriceButton.eButtonState.COMPLETED);
            }
            else
            {
                evolveButton.Refresh(farmModel.fruitLevelDiscovered > level ? PriceButton.eButtonState.NONE : PriceButton.eButtonState.DISABLED);
            }
        }

        public void OnDiscoverButtonClick()
        {
            RefreshButtons();
            if (discoverButton.state != PriceButton.eButtonState.ENABLED)
            {
                return;
            }

            _gameController.model.currentMoney -= discoverButton.price;
            farmModel.fruitLevelDiscovered++;
            Refresh();
        }

        /// <summary>
        /// Raises the farm's level, recomputes the farm and its quest and achievement progress, and
        /// hands on to the evolution sequence.
        /// </summary>
        public void OnEvolveButtonClick()
        {
            RefreshButtons();
            if (evolveButton.state != PriceButton.eButtonState.ENABLED)
            {
                return;
            }

            _gameController.model.currentMoney -= evolveButton.price;
            farmModel.dynamicModel.level++;
            _farmSystem.RefreshFarm(farmModel);
            _gameController.RefreshQuestProgress();
            _gameController.RefreshAchievementsProgress();
            Hide();
            _gameController.ShowEvolutionLoading(farmModel);
        }
    }
}
