/*
 * Tests FarmSystem.UpgradeResearch and the research and premium research popups on a started game.
 * Direct upgrades check the money spent per level, the stat multipliers, refusals for lack of
 * money or for a level past the maximum, and the manager research's one-time extractor raise. The
 * popup tests call a research row's upgrade handler by path and compare its labels with the money
 * spent. They also buy a premium research through a store answer that pays, then check its effect
 * on the first farm.
 */
using System.Linq;
using Play;
using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// FarmSystem.UpgradeResearch on the started game, and the research popups.
    /// </summary>
    public class ResearchTests
    {
        /// <summary>
        /// List.Find returns null when the farm has no research with that template id.
        /// </summary>
        private static ResearchModel Research(FarmModel farm, string id)
        {
            return farm.researches.Find(research => research.templateId == id);
        }

        [Fact]
        public void UpgradeRaisesTheStatAndSpendsThePriceOfEachLevel()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmSystem farmSystem = game.Resolve<FarmSystem>();
            FarmModel farm = farmSystem.GetModel(0);
            ResearchModel ripeFruit = Research(farm, "RIPE_FRUIT");
            double fruitValue = farm.fruitValue;
            game.model.currentMoney = 1000;

            // Prices [100, 1.5] for the first farm type: levels 0 and 1 cost 100 + 150.
            Assert.True(farmSystem.UpgradeResearch(farm, ripeFruit, 2));
            Assert.Equal(750, game.model.currentMoney, 6);
            Assert.Equal(2, ripeFruit.level);
            // Two levels of this research multiply fruit value by 1.2.
            Assert.Equal(fruitValue * 1.2, farm.fruitValue, 4);

            // GOLDEN_SOIL (FRUIT_VALUE_MULT_IT, 1.1 per level) multiplies the same stat.
            ResearchModel goldenSoil = Research(farm, "GOLDEN_SOIL");
            // Money is set high enough to cover this level's price.
            game.model.currentMoney = 8000000;
            Assert.True(farmSystem.UpgradeResearch(farm, goldenSoil));
            Assert.Equal(fruitValue * 1.2 * 1.1, farm.fruitValue, 4);
        }

        [Fact]
        public void UpgradeWithoutTheMoneyOrPastMaxLevelChangesNothing()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmSystem farmSystem = game.Resolve<FarmSystem>();
            FarmModel farm = farmSystem.GetModel(0);
            ResearchModel ripeFruit = Research(farm, "RIPE_FRUIT");
            double fruitValue = farm.fruitValue;

            game.model.currentMoney = 99;
            // 99 is one below the first level's price of 100, so the upgrade is refused.
            Assert.False(farmSystem.UpgradeResearch(farm, ripeFruit));

            game.model.currentMoney = 1e9;
            // Even with money, a target past the maximum level is refused; the checks below show
            // that neither attempt changed the level, the money or the fruit value.
            Assert.False(farmSystem.UpgradeResearch(farm, ripeFruit, ripeFruit.staticModel.max_level + 1));

            Assert.Equal(0, ripeFruit.level);
            Assert.Equal(1e9, game.model.currentMoney);
            Assert.Equal(fruitValue, farm.fruitValue);
        }

        [Fact]
        public void FirstManagerResearchRaisesTheExtractorOnce()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmSystem farmSystem = game.Resolve<FarmSystem>();
            FarmModel farm = farmSystem.GetModel(0);
            ResearchModel manager = Research(farm, FarmSystem.MANAGER_RESEARCH_ID);
            int extractorLevel = farm.dynamicModel.extractorLevel;
            game.model.currentMoney = 1e6;

            Assert.True(farmSystem.UpgradeResearch(farm, manager));
            // The first level raises the extractor by one, shows it on the map and sets plant
            // growth to 10 per minute.
            Assert.Equal(extractorLevel + 1, farm.dynamicModel.extractorLevel);
            Assert.True(game.gameController.mapController.farms[0].extractorTransform.gameObject.activeSelf);
            Assert.Equal(10, farm.plantsIncreasePerMin, 6);

            // A second level is still bought but leaves the extractor level where the first one
            // put it.
            Assert.True(farmSystem.UpgradeResearch(farm, manager));
            Assert.Equal(extractorLevel + 1, farm.dynamicModel.extractorLevel);
        }

        [Fact]
        public void UpgradeClickSpendsTheShownPriceUntilCompletedAndNothingWithoutMoney()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            // 90 is below the row's price of 100, so its disabled button shows.
            game.model.currentMoney = 90;
            game.Tap("Laboratory0");
            // Row index 2 is RIPE_FRUIT, as the next check asserts; the clicks below address this
            // row by its path.
            ResearchWidget row = game.Menu<ResearchPopup>().researchWidgets[2];
            Assert.Equal("RIPE_FRUIT", row.researchModel.templateId);
            Assert.True(row.upgradeButton.disabledButton.gameObject.activeSelf);
            double money = game.model.currentMoney;

            game.Click("ResearchPopup/researchWidgets[2]", "OnUpgradeButtonClick");
            Assert.Equal(0, row.researchModel.level);
            Assert.Equal(money, game.model.currentMoney);

            game.model.currentMoney = 1000;
            // A frame lets the row redraw with the new money, enabling its button.
            game.Frames(Program.FRAME);
            Assert.True(row.upgradeButton.enabledButton.gameObject.activeSelf);
            Assert.Equal("100", row.upgradeButton.enabledButton.label.text);
            money = game.model.currentMoney;
            game.Click("ResearchPopup/researchWidgets[2]", "OnUpgradeButtonClick");
            Assert.Equal(money - 100, game.model.currentMoney, 6);
            Assert.Equal("1/10", row.levelLabel.text);
            // The label moves to the next level's price: 100 × 1.5 = 150.
            Assert.Equal("150", row.upgradeButton.enabledButton.label.text);

            // One level short of the maximum, so the next click completes the research and swaps
            // the button for the completed label.
            row.researchModel.level = row.researchModel.staticModel.max_level - 1;
            game.model.currentMoney = 1e9;
            game.Click("ResearchPopup/researchWidgets[2]", "OnUpgradeButtonClick");
            Assert.True(row.completedLabel.gameObject.activeSelf);
            Assert.False(row.upgradeButton.enabledButton.gameObject.activeSelf);
        }

        [Fact]
        public void PremiumResearchIsBoughtOnlyWhenTheStorePays()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.Click("MainMenu", "OnPremiumResearchButtonClick");
            ResearchWidget row = game.Menu<PremiumResearchPopup>().researchWidgets
                .First(widget => widget.researchModel.templateId == "CHEF_1");
            string path = "PremiumResearchPopup/" + row.name + "/shopWidget";

            // Clicked without the store paying, the research is still not bought after a frame,
            // and the shop widget stays shown.
            game.Click(path, "OnButtonClick");
            game.Frames(Program.FRAME);
            Assert.False(game.gameController.IsPremiumResearchPurchased("CHEF_1"));
            Assert.True(row.shopWidget.gameObject.activeSelf);

            FarmModel farm = game.Resolve<FarmSystem>().GetModel(0);
            Assert.Empty(farm.chefs);
            // ClickPaid repeats the click in a store that pays, then runs the given time of
            // frames.
            game.ClickPaid(path, "OnButtonClick", Program.FRAME);
            Assert.Equal(1, row.researchModel.level);
            Assert.True(row.completedLabel.gameObject.activeSelf);
            Assert.False(row.shopWidget.gameObject.activeSelf);

            // At once: CHEF_1's FRUITS_MULT and its chef on the first farm.
            Assert.Equal(0.5, farm.fruitsMultiplier, 4);
            Assert.Single(farm.chefs);
        }
    }
}
