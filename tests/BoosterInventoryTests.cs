/*
 * Starts a returning player, buys the day's sale to own two BOLT_2 boosters, and uses them through
 * the inventory popup's widget buttons, checking end timestamps, earnings and items. It then boots
 * a second game on the same data folder to see that both the spent items and the end time were
 * kept.
 */
using Play;
using Xunit;
using zaltanix.coreserver.controllers;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Boosters used from the inventory popup.
    /// </summary>
    public class BoosterInventoryTests
    {
        [Fact]
        public void ABoosterUsedFromTheInventoryRaisesTheEarningsUntilItsEndAndOneNotOwnedChangesNothing()
        {
            GameBoot game = GameBoot.Returning().CloseStartupPopups();
            SalesTests.BuyTheDaysSale(game);
            BoosterStaticModel bolt = game.Resolve<GameStaticModel>().GetBooster("BOLT_2");
            GameDynamicModel dynamicModel = game.Resolve<GameDynamicModel>();
            Assert.Equal(2, dynamicModel.items[bolt.id]);
            double earnings = game.model.moneyEarnings;
            game.Click("MainMenu", "OnBoosterInventoryButtonClick");
            BoosterInventoryPopup popup = game.Menu<BoosterInventoryPopup>();

            // The second widget's use button is hidden, meaning that booster is not owned;
            // clicking it anyway must start no booster and leave earnings unchanged.
            Assert.False(popup.boosterWidgets[1].useButton.gameObject.activeSelf);
            game.Click("BoosterInventoryPopup/boosterWidgets[1]", "OnUseButtonClick");
            game.Frames(Program.FRAME);
            Assert.Empty(game.model.boosterEndTimestamps);
            // The 9 compares the doubles to nine decimal places, so rounding in the earnings sum
            // cannot fail the check.
            Assert.Equal(earnings, game.model.moneyEarnings, 9);

            // The second runs on from the first's end.
            int now = game.Resolve<ServerTimeController>().GetServerTimestamp();
            game.Click("BoosterInventoryPopup/boosterWidgets[0]", "OnUseButtonClick");
            game.Click("BoosterInventoryPopup/boosterWidgets[0]", "OnUseButtonClick");
            game.Frames(Program.FRAME);
            // Worked example: with now at 1000 and a duration of 600, the end is 1000 + 2 × 600 =
            // 2200.
            Assert.Equal(now + 2 * (int)bolt.duration, game.model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_2));
            // The bonus applies once, not once per use: two stacked boosters only lengthen the
            // time.
            Assert.Equal(earnings * bolt.bonus, game.model.moneyEarnings, 9);
            // Using both owned boosters removes the item's entry altogether, so items is empty
            // rather than holding a zero count.
            Assert.Empty(dynamicModel.items);
            Assert.False(popup.boosterWidgets[0].useButton.gameObject.activeSelf);
            // With none left, the widget swaps its use button for the time-left label.
            Assert.True(popup.boosterWidgets[0].timeLeftLabel.gameObject.activeSelf);

            // Both are taken on the server and the run is saved: a new start has them so.
            GameBoot again = new GameBoot(game.dataPath);
            Assert.Empty(again.Resolve<GameDynamicModel>().items);
            Assert.Equal(now + 2 * (int)bolt.duration, again.model.GetBoosterEndTimestamp(BoosterStaticModel.eBoosterId.BOLT_2));
        }
    }
}
