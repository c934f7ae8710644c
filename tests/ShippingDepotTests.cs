/*
 * Tests buying truck and vehicle upgrades in the shipping depot popup against the farm's static
 * price and capacity tables. OpenPopup sets the money, taps the depot on the map and returns farm
 * 0, whose staticModel supplies the expected prices. Each test checks both the farm model and the
 * money left. The hold test also checks that a held button repeats over game time.
 */
using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// The shipping depot popup, opened from the depot on the map.
    /// </summary>
    public class ShippingDepotTests
    {
        /// <summary>
        /// The money is set before the tap, so the popup opens with that balance.
        /// </summary>
        private static FarmModel OpenPopup(GameBoot game, double money)
        {
            game.model.currentMoney = money;
            game.Tap("ShippingDepot0");
            Assert.True(game.Menu<ShippingDepotPopup>().isVisible);
            return game.Resolve<FarmSystem>().GetModel(0);
        }

        [Fact]
        public void TruckUpgradeSpendsTheTablePriceAndRaisesTruckCapacity()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = OpenPopup(game, 1000);
            FarmStaticModel table = farm.staticModel;
            double money = game.model.currentMoney;

            game.Click("ShippingDepotPopup/truckWidget", "OnUpgradeButtonClick");

            // One click takes the truck from level 0 to level 1, which costs truck_prices[1][0];
            // the money is compared to 6 decimal places.
            Assert.Equal(1, farm.GetTruckLevel(0));
            Assert.Equal(money - table.truck_prices[1][0], game.model.currentMoney, 6);
            Assert.Equal(table.truck_max_boxes[1], farm.truckCapacity);
            // The widget then offers the next level, priced at truck_prices[2][0].
            Assert.Equal(table.truck_prices[2][0], game.Menu<ShippingDepotPopup>().truckWidget.price);
        }

        [Fact]
        public void VehicleUpgradeNeedsTheMoneyAndBuysAnEmptySlotAtLevelZero()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = OpenPopup(game, 50);
            string cell = "ShippingDepotPopup/vehiclesScroller/cells[1]";
            double money = game.model.currentMoney;
            double capacity = farm.vehicleCapacity;

            // With 50 money, clicking the empty slot in cell 1 buys nothing: the vehicle count,
            // money and capacity all stay as they were.
            game.Click(cell, "OnUpgradeButtonClick");
            Assert.Equal(1, farm.GetNumVehicles());
            Assert.Equal(money, game.model.currentMoney);
            Assert.Equal(capacity, farm.vehicleCapacity);

            game.model.currentMoney = 1000;
            game.Click(cell, "OnUpgradeButtonClick");
            // With 1000 the slot is bought at level 0 for vehicle_prices[0][0] and adds
            // vehicle_max_fruits[0] to capacity. The title then ends with 2/3.
            Assert.Equal(0, farm.dynamicModel.vehicleLevels[1]);
            Assert.Equal(1000 - farm.staticModel.vehicle_prices[0][0], game.model.currentMoney);
            Assert.Equal(capacity + farm.staticModel.vehicle_max_fruits[0], farm.vehicleCapacity);
            Assert.EndsWith("2/3", game.Menu<ShippingDepotPopup>().title.text);
        }
            [Fact]
        public void HoldingAVehicleUpgradeRepeatsItWhileTheMoneyLastsUpToCompleted()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = OpenPopup(game, 50);
            string cell = "ShippingDepotPopup/vehiclesScroller/cells[0]";

            // A one-second hold with 50 money leaves vehicle 0 at level 0. The money is only
            // checked not to have dropped, because the farm keeps earning.
            game.Click(cell, "OnButtonPointerDown");
            game.Frames(1f);
            game.Click(cell, "OnButtonPointerUp");
            Assert.Equal(0, farm.dynamicModel.vehicleLevels[0]);
            Assert.True(game.model.currentMoney >= 50);

            game.model.currentMoney = 1e7;
            game.Click(cell, "OnButtonPointerDown");
            game.Frames(0.75f);
            // After 0.75 s of holding with ample money, the level has repeated to somewhere from 2
            // to 8.
            Assert.InRange(farm.dynamicModel.vehicleLevels[0], 2, 8);
            game.Frames(1f);
            game.Click(cell, "OnButtonPointerUp");

            double[][] prices = farm.staticModel.vehicle_prices;
            double spent = 0;
            // Sums the first price of every level from 1 upward. For example, with 4 price rows it
            // adds the prices of rows 1, 2 and 3, and the final level is 3.
            for (int level = 1; level < prices.Length; level++) spent += prices[level][0];
            Assert.Equal(prices.Length - 1, farm.dynamicModel.vehicleLevels[0]);
            // Plus what the farm earned during the hold.
            Assert.InRange(game.model.currentMoney, 1e7 - spent, 1e7 - spent + 5);
            // Once vehicle 0 is at its last level, the cell shows its completed icon.
            Assert.Contains("completedIconObject: Completed", Play.Program.Show(game.container));
        }
    }
}
