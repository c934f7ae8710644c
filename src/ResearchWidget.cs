using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A row of the research popups: a research's name, description and level, and either its next level for the
    /// farm's money (enabled, disabled or completed, following the money) or, without a farm, its in-app through a
    /// ShopWidget (completed once bought).
    /// </summary>
    public class ResearchWidget : MonoBehaviour
    {
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionLabel;
        public TextMeshProUGUI levelLabel;
        public PriceButton upgradeButton;
        public TextMeshProUGUI completedLabel;
        public ShopWidget shopWidget;

        [Inject] private GameController _gameController;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private FarmSystem _farmSystem;
        [Inject] private CharacterSystem _characterSystem;

        public ResearchModel researchModel { get; private set; }
        private FarmModel _farmModel;
        private Action _refreshCallback;

        /// <summary>
        /// Shows the researches in the widgets in order and hides the rest.
        /// </summary>
        public static void Show(ResearchWidget[] widgets, IEnumerable<ResearchModel> researches, FarmModel farmModel, Action refreshCallback)
        {
            int index = 0;
            foreach (ResearchModel research in researches)
                widgets[index++].Show(research, farmModel, refreshCallback);
            for (; index < widgets.Length; index++)
                widgets[index].gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows a farm's research, or a premium research when farmModel is null; refreshCallback runs after a purchase.
        /// </summary>
        public void Show(ResearchModel newResearchModel, FarmModel farmModel, Action refreshCallback)
        {
            gameObject.SetActive(true);
            researchModel = newResearchModel;
            _farmModel = farmModel;
            _refreshCallback = refreshCallback;
            ResearchStaticModel staticModel = researchModel.staticModel;
            nameLabel.text = Language.Get(staticModel.id, "RESEARCHES");
            descriptionLabel.text = string.Format(Language.Get(staticModel.id + "_DESC", "RESEARCHES"), researchModel.GetDescriptionValue());
            levelLabel.text = researchModel.level + "/" + staticModel.max_level;
            completedLabel.text = Language.Get("UI_RESEARCH_WIDGET_COMPLETED");

            bool completed = farmModel == null ? _gameController.IsPremiumResearchPurchased(staticModel.id) : researchModel.level >= staticModel.max_level;
            completedLabel.gameObject.SetActive(completed);
            // The upgrade button shows only for a farm's research not completed.
            upgradeButton.Refresh(PriceButton.eButtonState.LOCKED);
            shopWidget.Hide();
            if (completed)
                return;

            if (farmModel == null)
            {
                shopWidget.SetInAppStaticModel(_gameStaticModel.GetInApp(staticModel.in_app));
                shopWidget.SetPurchaseCallback(OnShopWidgetPurchase);
                shopWidget.Show();
                return;
            }

            // As FarmSystem.UpgradeResearch prices one level.
            double price = ResearchModel.GetPrice(staticModel.prices[farmModel.staticModel.type_index], researchModel.level);
            upgradeButton.SetPrice(price + price * farmModel.researchCostMultiplier);
            upgradeButton.Refresh();
        }

        /// <summary>
        /// The upgrade button follows the money while the popup is open.
        /// </summary>
        private void Update()
        {
            if (upgradeButton.state != PriceButton.eButtonState.LOCKED)
                upgradeButton.Refresh();
        }

        public void OnUpgradeButtonClick()
        {
            if (_farmSystem.UpgradeResearch(_farmModel, researchModel, 1))
                _refreshCallback();
        }

        private void OnShopWidgetPurchase()
        {
            // As SalePopup after a bought sale: the research's stat on every farm, and the premium staff.
            _gameController.RefreshPremiumResearches();
            _farmSystem.RefreshResearches(researchModel.type);
            _characterSystem.RefreshPremiumCharacters(_farmSystem.modelManager.models[0]);
            _refreshCallback();
        }
    }
}
