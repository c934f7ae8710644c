/*
 * Buys farm upgrades through their popups' buttons, each test on a fresh game: a fruit discovery
 * followed by an evolution, crop levels bought by click and by hold, and a second farm. Each
 * purchase is checked against the static model's price lists, the money left afterwards and the
 * staff counted by the Farmers helper.
 */
using System.Linq;
using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Evolution, crops and a new farm through their popups.
    /// </summary>
    public class FarmGrowthTests
    {
        [Fact]
        public void DiscoveringTheNextFruitLetsTheFarmEvolveAndTheSequencePlays()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.Resolve<FarmSystem>().GetModel(0);
            FarmStaticModel data = farm.staticModel;
            game.Tap("Production0");
            // The money is exactly the level-1 discovery price plus the level-1 evolve price, so
            // after both buys the balance must be zero.
            double money = data.discover_prices[1] + data.evolve_prices[1];
            game.model.currentMoney = money;

            // The next level's fruit is not discovered yet.
            game.Click("EvolutionPopup", "OnEvolveButtonClick");
            Assert.Equal(0, farm.dynamicModel.level);
            // The refused evolve must not take any money.
            Assert.Equal(money, game.model.currentMoney);

            game.Click("EvolutionPopup", "OnDiscoverButtonClick");
            Assert.Equal(1, farm.fruitLevelDiscovered);
            game.Click("EvolutionPopup", "OnEvolveButtonClick");

            Assert.Equal(1, farm.dynamicModel.level);
            Assert.Equal(data.fruit_values[1], farm.fruitValue);
            Assert.Equal(0, game.model.currentMoney);
            Assert.False(game.Menu<EvolutionPopup>().isVisible);
            // The evolution sequence switches the game controller off; ten seconds of frames let
            // it play out and switch it back on.
            Assert.False(game.gameController.isEnabled);
            game.Frames(10f);
            Assert.True(game.gameController.isEnabled);
            Assert.False(game.Menu<EvolutionLoadingScreen>().isVisible);
        }

        [Fact]
        public void ACropIsRaisedAndTheNextOneBoughtAtTheirPricesWithTheBuildingCost()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.Resolve<FarmSystem>().GetModel(0);
            FarmStaticModel data = farm.staticModel;
            // The test expects each crop to cost its price times 1.5 with this multiplier at 0.5.
            // Worked example: prices 100 and 40 give 1.5 × 140 = 210, spent as 150 and 60, leaving
            // zero.
            farm.buildingCostMultiplier = 0.5f;
            game.Tap("Kitchen");
            game.model.currentMoney = 1.5 * (data.crop_prices[1][0] + data.crop_prices[0][0]);

            game.Click("CropPopup/cropCells[0]", "OnUpgradeButtonClick");
            Assert.Equal(1, farm.GetCropLevel(0));
            // After raising crop 0 to level 1, the farm's capacity is the level-1 max_plants.
            Assert.Equal(data.max_plants[1], farm.maxPlants);

            game.Click("CropPopup/cropCells[1]", "OnUpgradeButtonClick");
            Assert.Equal(0, farm.GetCropLevel(1));
            // Buying crop 1 at level 0 adds that level's max_plants on top of crop 0's.
            Assert.Equal(data.max_plants[1] + data.max_plants[0], farm.maxPlants);
            Assert.Equal(0, game.model.currentMoney);
            Assert.True(game.gameController.mapController.farms[0].crops[1].cropTransform.gameObject.activeInHierarchy);
            // Four farmers work a farm with two crops, against two for a newly bought farm.
            Assert.Equal(4, Farmers(game, farm));

            // A held cell buys level after level while the money lasts (the farm earns a little meanwhile).
            game.model.currentMoney = 1.5 * (data.crop_prices[2][0] + data.crop_prices[3][0]);
            game.Click("CropPopup/cropCells[0]", "OnButtonPointerDown");
            game.Frames(1f);
            game.Click("CropPopup/cropCells[0]", "OnButtonPointerUp");
            Assert.Equal(3, farm.GetCropLevel(0));
        }

        [Fact]
        public void TheNextFarmIsBoughtOnlyWithItsPriceAndJoinsWithItsStaff()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmSystem farmSystem = game.Resolve<FarmSystem>();
            double price = game.Resolve<GameStaticModel>().GetFarmByTypeIndex(1).price;
            game.Tap("Laboratory1");
            // One below the price must refuse the purchase and leave the money as it was.
            game.model.currentMoney = price - 1;

            game.Click("BuyFarmPopup", "OnBuyButtonClick");
            Assert.Null(farmSystem.GetModel(1));
            Assert.Equal(price - 1, game.model.currentMoney);

            game.model.currentMoney = price;
            game.Click("BuyFarmPopup", "OnBuyButtonClick");

            FarmModel farm = farmSystem.GetModel(1);
            Assert.Equal(0, game.model.currentMoney);
            Assert.Equal(farm.staticModel.max_plants[0], farm.maxPlants);
            Assert.NotNull(farm.mayor);
            Assert.Equal(2, Farmers(game, farm));
            // The premium staff refresh frees this farm's own spots before it takes them again.
            for (int i = 0; i < 3; i++)
            {
                game.Resolve<CharacterSystem>().RefreshPremiumCharacters(farm);
            }
            Assert.Equal(2, Farmers(game, farm));
            // The main menu's second plant bar now shows this same farm object.
            Assert.Same(farm, game.Menu<MainMenu>().plantBarWidgets[1].farmModel);
            Assert.False(game.Menu<BuyFarmPopup>().isVisible);
        }

        private static int Farmers(GameBoot game, FarmModel farm)
        {
            // Counts the characters of type FARMER whose farmModel is this very object, compared
            // by reference.
            return game.Resolve<CharacterSystem>().characters.Count(c => c.farmModel == farm && c.type == CharacterController.eType.FARMER);
        }
    }
}
