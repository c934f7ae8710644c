/*
 * Tests building silos from the silos popup against the game config's silo prices and caps, and
 * raising the cap by buying the pro licence. OpenPopup sets the silo count and money before
 * tapping the first silo on the map, so each test starts from the exact case it needs. Expected
 * prices and caps come from GameConfigStaticModel rather than fixed numbers.
 */
using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// The silos popup, opened from the silo on the map.
    /// </summary>
    public class SilosTests
    {
        private static void OpenPopup(GameBoot game, int silos, double money)
        {
            game.model.silos.silos = silos;
            game.model.currentMoney = money;
            game.Tap("Silo0");
            Assert.True(game.Menu<SilosPopup>().isVisible);
        }

        [Fact]
        public void BuildingASiloPaysItsPriceAndShowsItOnTheMap()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            GameConfigStaticModel config = game.Resolve<GameStaticModel>().GetGameConfig();
            // One silo and money one short of silo_prices[1], so the first build click must fail.
            OpenPopup(game, 1, config.silo_prices[1] - 1);

            game.Click("SilosPopup", "OnBuildSiloButtonClick");
            Assert.Equal(1, game.model.silos.silos);

            game.model.currentMoney = config.silo_prices[1];
            game.Click("SilosPopup", "OnBuildSiloButtonClick");
            Assert.Equal(2, game.model.silos.silos);
            // Paying exactly silo_prices[1] to go from 1 to 2 silos leaves 0 money.
            Assert.Equal(0, game.model.currentMoney);
            Assert.True(game.gameController.mapController.siloTransforms[1].gameObject.activeSelf);
            // Total silo duration scales with the count: two silos give twice the duration of one.
            Assert.Equal(2 * game.gameController.GetSiloDuration(), game.gameController.GetTotalSilosDuration());
        }

        [Fact]
        public void AtTheStandardCapNoSiloIsBuiltAndTheProLicenceIsAsked()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            GameConfigStaticModel config = game.Resolve<GameStaticModel>().GetGameConfig();
            // At the standard cap max_silos[0] with 1e12 money, so only the cap can block the
            // build.
            OpenPopup(game, config.max_silos[0], 1e12);
            double money = game.model.currentMoney;

            game.Click("SilosPopup", "OnBuildSiloButtonClick");

            Assert.Equal(config.max_silos[0], game.model.silos.silos);
            Assert.Equal(money, game.model.currentMoney);
            Assert.True(game.Menu<SilosPopup>().requiresProLicenseTitle.gameObject.activeSelf);
        }

        [Fact]
        public void ABoughtProLicenceRaisesTheCap()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            GameConfigStaticModel config = game.Resolve<GameStaticModel>().GetGameConfig();
            OpenPopup(game, config.max_silos[0], 1e12);
            // ClickPaid completes the licence purchase and runs 1 s of frames.
            game.ClickPaid("SilosPopup", "OnBuyLicenseButtonClick", 1f);

            Assert.Equal(1, game.model.GetResearchByTemplateId("PRO_LICENSE").level);
            Assert.False(game.Menu<SilosPopup>().proLicenseWidget.activeSelf);
            game.Click("SilosPopup", "OnBuildSiloButtonClick");
            // The cap is now above max_silos[0], so one more silo is built.
            Assert.Equal(config.max_silos[0] + 1, game.model.silos.silos);
        }
    }
}
