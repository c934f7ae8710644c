/*
 * Tests shop purchases from the main menu's shop button through to gems, ancient seeds and the
 * main menu's gems label. A purchase opens a WaitPopup while the store answers. During that wait
 * the gems label stays locked at its old value, even when the gems change. An unpaid click is
 * answered after one frame. ClickPaid pays for the product: the granted resources arrive at once,
 * but the label only catches up when the arcane sequence and its gem flight end.
 */
using System.Linq;
using Play;
using Xunit;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.corebase.user;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Buying a shop product through the host's clicks and the app store stand-in.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Writes the gem amount straight into the user view's model and calls Show so the views
        /// refresh from it.
        /// </summary>
        private static void SetGems(GameBoot game, int amount)
        {
            UserController userController = game.Resolve<UserController>();
            userController.View.Model.resources["gems"] = amount;
            userController.Show(userController.View.Model);
        }

        [Fact]
        public void UnpaidPurchaseLeavesTheGemsAndUnlocksTheirLabel()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            UserController userController = game.Resolve<UserController>();
            MainMenu mainMenu = game.Menu<MainMenu>();
            int gems = userController.GetResourceAmount("gems");
            game.Click("MainMenu", "OnShopButtonClick");

            // Clicking the first shop widget starts a purchase and shows the WaitPopup.
            game.Click("shopWidgets[0]", "OnButtonClick");
            Assert.True(game.Menu<WaitPopup>().isVisible);
            // While the store answers, gem changes do not reach the locked label.
            SetGems(game, gems + 7);
            Assert.Equal(gems.ToDotSeparated(), mainMenu.gemsLabel.text);

            // One frame lets the unpaid purchase end with no error label, and the label unlocks to
            // show the gems set during the wait.
            game.Frames(Program.FRAME);
            Assert.False(game.Menu<WaitPopup>().isVisible);
            Assert.False(game.Menu<LabelPopup>().isVisible);
            Assert.Equal(gems + 7, userController.GetResourceAmount("gems"));
            Assert.Equal((gems + 7).ToDotSeparated(), mainMenu.gemsLabel.text);
        }

        [Fact]
        public void PaidPurchaseWithAncientSeedsAddsThemAndPlaysTheArcaneSequence()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            UserController userController = game.Resolve<UserController>();
            MainMenu mainMenu = game.Menu<MainMenu>();
            game.Click("MainMenu", "OnShopButtonClick");
            ShopWidget widget = game.Menu<ShopPopup>().shopWidgets
                .First(w => w.inAppStaticModel != null && w.inAppStaticModel.GetResourceType(1) == "ancient_seeds");
            int gems = userController.GetResourceAmount("gems");
            int seeds = userController.GetResourceAmount("ancient_seeds");

            game.ClickPaid(widget.name, "OnButtonClick", Program.FRAME);

            int newGems = gems + widget.inAppStaticModel.GetResourceAmount(0);
            Assert.Equal(newGems, userController.GetResourceAmount("gems"));
            Assert.Equal(seeds + widget.inAppStaticModel.GetResourceAmount(1), userController.GetResourceAmount("ancient_seeds"));
            Assert.True(game.Menu<ArcaneLoadingScreen>().isVisible);
            // The game controller is paused, and the label still shows the old gems while the
            // sequence plays.
            Assert.False(game.gameController.isEnabled);
            Assert.Equal(gems.ToDotSeparated(), mainMenu.gemsLabel.text);

            // The sequence ends after 11 s; then the gems fly for 1 s and unlock the label.
            game.Frames(12.5f);
            // At 12.5 s, which is 0.5 s past the 11 s sequence and the 1 s flight, the screen is
            // gone, the controller runs again and the label shows the new total.
            Assert.False(game.Menu<ArcaneLoadingScreen>().isVisible);
            Assert.True(game.gameController.isEnabled);
            Assert.Equal(newGems.ToDotSeparated(), mainMenu.gemsLabel.text);
        }
    }
}
