using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Issue 10: FarmSystem.UpgradeResearch on the started game (no screen of the code calls it).
    /// </summary>
    public class ResearchTests
    {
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
            Assert.Equal(fruitValue * 1.2, farm.fruitValue, 4);

            // GOLDEN_SOIL (FRUIT_VALUE_MULT_IT, 1.1 per level) multiplies the same stat.
            ResearchModel goldenSoil = Research(farm, "GOLDEN_SOIL");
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
            Assert.False(farmSystem.UpgradeResearch(farm, ripeFruit));

            game.model.currentMoney = 1e9;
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
            Assert.Equal(extractorLevel + 1, farm.dynamicModel.extractorLevel);
            Assert.True(game.gameController.mapController.farms[0].extractorTransform.gameObject.activeSelf);
            Assert.Equal(10, farm.plantsIncreasePerMin, 6);

            Assert.True(farmSystem.UpgradeResearch(farm, manager));
            Assert.Equal(extractorLevel + 1, farm.dynamicModel.extractorLevel);
        }
    }
}
