/*
 * Exercises the prestige flow of GameController and FarmSystem on a started game. The first test
 * raises silos, earnings and a farm level, then prestiges. It checks the model and the local save
 * for the reset, then follows the timed sequence in which the controller is disabled, UI sound is
 * muted, and taps and menu clicks are ignored until it ends. The second test drives the prestige
 * popup's button with and without seeds to earn. The third round-trips money through the seed
 * conversion.
 */
using Play;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Audio;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Prestige, evolution and the arcane sequence, called on the started game.
    /// </summary>
    public class PrestigeTests
    {
        [Fact]
        public void PrestigeResetsTheFarmsSavesAndLocksPlayUntilItsSequenceEnds()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            GameController controller = game.gameController;
            // These values are raised above their starter levels so that the reset has something
            // to undo.
            game.model.silos.silos = 3;
            game.model.totalMoneyEarned = 1e9;
            FarmModel farm = controller.farmSystem.GetModel(0);
            farm.dynamicModel.level = 2;
            double seeds = game.model.infinitySeeds;

            // Grants the 40 seeds passed in, which the next check adds to the seeds held before.
            controller.DoPrestige(40, false);

            Assert.Equal(seeds + 40, game.model.infinitySeeds);
            Assert.Equal(0, game.model.totalMoneyEarned);
            Assert.Equal(0, farm.dynamicModel.level);
            Assert.Equal(1, game.model.silos.silos);
            Assert.NotNull(farm.mayor);
            Assert.Contains(game.Resolve<CharacterSystem>().characters, c => c.farmModel == farm);
            // Reading the local save back shows that the prestige also saved its reset values.
            SaveModel save = game.Resolve<SaveSystem>().LoadLocalSave();
            Assert.Equal(seeds + 40, save.infinitySeeds);
            Assert.Equal(1, save.silos);
            Assert.All(save.farms, f => Assert.Equal(0, f.level));

            // Plants that the loop would sell if it ran.
            farm.plants = 50;
            double money = game.model.currentMoney;
            // Five seconds into the sequence the controller stays off, so the 50 plants bring in
            // no money.
            game.Frames(5f);
            Assert.False(controller.isEnabled);
            Assert.Equal(money, game.model.currentMoney);
            Assert.True(game.Resolve<MusicSystem>().IsMute(AudioSystem.ECategory.UI));
            // While play is locked, the silo tap and the shop click below open nothing.
            game.Tap("Silo0");
            Assert.False(game.Menu<SilosPopup>().isVisible);
            game.Click("MainMenu", "OnShopButtonClick");
            Assert.False(game.Menu<ShopPopup>().isVisible);

            // After the end-prestige tutorial the galaxy plays again (it is not back in the pool).
            game.Frames(3f);
            Assert.Contains(Object.FindObjectsOfType<UIPooledParticle>(), fx => fx.name == "FX_Galaxy" && fx.effect.isPlaying);
            // Another 4 s, 12 s in all, ends the sequence: control, the loading screen's hide and
            // UI sound all come back.
            game.Frames(4f);
            Assert.True(controller.isEnabled);
            Assert.False(game.Menu<PrestigeLoadingScreen>().isVisible);
            Assert.False(game.Resolve<MusicSystem>().IsMute(AudioSystem.ECategory.UI));
            game.Frames(2f);
            // Two seconds of play sell plants again, so money rises above the amount held at the
            // lock.
            Assert.True(game.model.currentMoney > money);
            game.Tap("Silo0");
            Assert.True(game.Menu<SilosPopup>().isVisible);
        }

        [Fact]
        public void ThePopupsButtonPrestigesForTheSeedsEarnedAndDoesNothingWhileNoneWouldBe()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.Click("MainMenu", "OnPrestigeButtonClick");
            PrestigePopup popup = game.Menu<PrestigePopup>();
            // With no seeds to earn, the popup's prestige button is hidden, and calling its
            // handler changes neither the popup nor the prestige count.
            Assert.False(popup.prestigeButton.gameObject.activeSelf);
            game.Click("PrestigePopup", "OnPrestigeButtonClick");
            Assert.True(popup.isVisible);
            Assert.Equal(0, game.model.prestigeDoneCount);

            // One seed per square root of the money over 1e7 (the data's divider), times one plus
            // the seed research's multiplier.
            game.model.totalMoneyEarned = 1.6e8;
            // Worked: sqrt(1.6e8 / 1e7) = sqrt(16) = 4, and the expected label of 6 means this
            // level-5 research brings the multiplier to 0.5, since 4 × 1.5 = 6.
            game.gameController.gameDynamicModel.premiumResearches["SEED_HARVEST"] = new ResearchDynamicModel { templateId = "SEED_HARVEST", level = 5 };
            // Refreshes the premium researches, then the farms' seed-earned multiplier; one frame
            // then redraws the label.
            game.gameController.RefreshPremiumResearches();
            game.gameController.farmSystem.RefreshResearches(ResearchStaticModel.eResearchType.INFINITY_SEED_EARNED_MULT);
            game.Frames(Program.FRAME);
            Assert.Equal("+6", popup.seedsEarnedLabel.text);
            game.Click("PrestigePopup", "OnPrestigeButtonClick");
            Assert.False(popup.isVisible);
            // The 6 earned are the whole total, so the test starts with no seeds.
            Assert.Equal(6, game.model.infinitySeeds);
            Assert.Equal(1, game.model.prestigeDoneCount);
        }

        [Fact]
        public void MoneyToSeedsAndBackGivesTheSameMoney()
        {
            GameBoot game = new GameBoot();
            FarmSystem farmSystem = game.Resolve<FarmSystem>();
            foreach (double money in new[] { 1e6, 3.5e12, 7e21 })
            {
                // The tolerance is one billionth of the amount, so it scales with values from 1e6
                // to 7e21.
                Assert.Equal(money, farmSystem.TransformSeedToMoney(farmSystem.TransformMoneyToSeed(money)), money * 1e-9);
            }
        }
    }
}
