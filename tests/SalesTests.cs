/*
 * Checks the local daily sales: their creation in turn from the sale tier on consecutive starts,
 * the popup shown at start, and buying through the store. GameBoot.Returning starts the game for a
 * returning player. LocalSale reads the single sale in the dynamic model, and BuyTheDaysSale opens
 * the day's sale and buys it in a paying store. The consecutive-days test boots its second start
 * through Program.Boot and moves FrameLoop's clock forward by a day.
 */
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase.user;
using zaltanix.idlechoco;
using zaltanix.ui;
using Zenject;

namespace Tests
{
    public class SalesTests
    {
        /// <summary>
        /// One day in seconds; the end_time check shows that sale times use the same unit.
        /// </summary>
        private const int DAY = 86400;

        private static SaleDynamicModel LocalSale(DiContainer container)
        {
            // Single throws unless exactly one sale exists.
            return container.Resolve<GameDynamicModel>().sales.Values.Single();
        }

        /// <summary>
        /// Buys the day's sale from its popup in a store that pays (the first start's sale gives two BOLT_2).
        /// </summary>
        public static SaleDynamicModel BuyTheDaysSale(GameBoot game)
        {
            // Index 0 is the main menu's first sale button.
            game.Click("MainMenu/saleButtonWidgets[0]", "OnButtonClick");
            SaleDynamicModel sale = game.Menu<SalePopup>().saleDynamicModel;
            game.ClickPaid("SalePopup", "OnBuyButtonClick", 1.5f);
            return sale;
        }

        [Fact]
        public void TwoStartsOnConsecutiveDaysCreateTheTiersSalesInTurn()
        {
            GameBoot first = GameBoot.Returning();
            // The local tier's sale ids are used in turn: the first start takes index 0 and the
            // next day takes index 1.
            string[] tier = first.Resolve<GameStaticModel>().GetSaleTier(TaskCreateLocalSale.LOCAL_SALE_TIER_ID).sales;
            SaleDynamicModel firstSale = LocalSale(first.container);
            Assert.Equal(tier[0], firstSale.id);
            // A local sale lasts exactly one day.
            Assert.Equal(firstSale.start_time + DAY, firstSale.end_time);

            // The start opens the day's sale over the main menu (after the daily reward), and its
            // button counts down once the popup is closed.
            NativeBackButtonController.OnBackButton();
            first.Frames(0.5f);
            SalePopup popup = first.Menu<SalePopup>();
            Assert.True(popup.isVisible);
            Assert.Same(firstSale, popup.saleDynamicModel);
            first.CloseStartupPopups();
            SaleButtonWidget button = first.Menu<MainMenu>().saleButtonWidgets[0];
            Assert.True(button.gameObject.activeInHierarchy);
            // The countdown text is read before two seconds of frames, so a changed text shows
            // that the timer is running.
            string countdown = button.timeLeftLabel.text;
            first.Frames(2f);
            Assert.NotEqual(countdown, button.timeLeftLabel.text);

            // The next start is a day later by the game's own clock, which the server follows.
            DiContainer second = Program.Boot(first.dataPath);
            // The clock moves a day after the boot, and the frames that follow let the second
            // start create the next sale.
            FrameLoop.AdvanceClock(DAY);
            Program.RunFrames(1f);
            SaleDynamicModel secondSale = LocalSale(second);
            Assert.Equal(tier[1], secondSale.id);
            // The second sale starts exactly when the first one ends.
            Assert.Equal(firstSale.start_time + DAY, secondSale.start_time);
            Assert.NotNull(second.Resolve<IWarehouse<ISale>>().Find(secondSale.id));

            // Past the welcome back and the new day's daily reward, the popup shows this sale with
            // its pro licence card.
            for (int i = 0; i < 2; i++)
            {
                // Two presses of back: one for the welcome back popup, one for the daily reward.
                NativeBackButtonController.OnBackButton();
                Program.RunFrames(0.5f);
            }
            // Reads the popup from the second container's menu provider, since this start has no
            // GameBoot.
            SalePopup secondPopup = second.Resolve<MenuProvider>().GetMenuNow<SalePopup>("SalePopup");
            Assert.Same(secondSale, secondPopup.saleDynamicModel);
            Assert.True(secondPopup.licenseWidget.gameObject.activeSelf);
        }

        [Fact]
        public void APurchaseAnsweredUnpaidKeepsTheSaleAndUnlocksTheGems()
        {
            GameBoot game = GameBoot.Returning().CloseStartupPopups();
            game.Click("MainMenu/saleButtonWidgets[0]", "OnButtonClick");
            SalePopup popup = game.Menu<SalePopup>();
            string saleId = popup.saleDynamicModel.id;
            MainMenu mainMenu = game.Menu<MainMenu>();
            UserModel user = game.container.ResolveId<UserModel>(GameInstaller.LOCAL_PLAYER);

            // A plain click leaves the purchase waiting, so the wait popup shows.
            game.Click("SalePopup", "OnBuyButtonClick");
            Assert.True(game.Menu<WaitPopup>().isVisible);
            // Raises the player's gems to 60 while the purchase waits; the label still reads 50
            // until frames run.
            user.resources["gems"] = 60;
            game.Resolve<UserController>().Show(user);
            Assert.Equal("50", mainMenu.gemsLabel.text);
            // After a tenth of a second the unpaid answer closes the wait popup, keeps the sale in
            // the model and in the warehouse, and brings the gems label to 60.
            game.Frames(0.1f);

            Assert.False(game.Menu<WaitPopup>().isVisible);
            Assert.True(popup.isVisible);
            Assert.NotNull(game.Resolve<GameDynamicModel>().GetSale(saleId));
            Assert.NotNull(game.Resolve<IWarehouse<ISale>>().Find(saleId));
            Assert.Equal("60", mainMenu.gemsLabel.text);
        }

        [Fact]
        public void APaidPurchaseGivesTheSaleAndSchedulesTheNextLocalSaleForTomorrow()
        {
            GameBoot game = GameBoot.Returning().CloseStartupPopups();
            SaleDynamicModel sale = BuyTheDaysSale(game);

            Assert.False(game.Menu<SalePopup>().isVisible);
            Assert.False(game.Menu<WaitPopup>().isVisible);
            // Buying removes the sale from the model and the warehouse and hides its button.
            Assert.Null(game.Resolve<GameDynamicModel>().GetSale(sale.id));
            Assert.Null(game.Resolve<IWarehouse<ISale>>().Find(sale.id));
            Assert.False(game.Menu<MainMenu>().saleButtonWidgets[0].gameObject.activeSelf);
            // The purchase shows up as gems, the CHEF_1 research and two chefs on the first farm.
            Assert.Equal("350", game.Menu<MainMenu>().gemsLabel.text);
            Assert.True(game.gameController.IsPremiumResearchPurchased("CHEF_1"));
            Assert.Equal(2, game.gameController.farmSystem.modelManager.models[0].chefs.Count);
            // The local sale index moves to 1, and the next start date is set to this sale's end
            // time.
            Assert.Equal(1, TaskCreateLocalSale.lastSaleIndex);
            Assert.Equal(sale.end_time, TaskCreateLocalSale.lastSaleStartDate);
        }
    }
}
