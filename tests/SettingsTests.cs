/*
 * Drives the settings popup through the clicks a player would make and checks the effects on
 * audio, account linking and the stats popup. Most tests open the popup through OpenSettings and
 * then call handlers by name with game.Click. State that must survive a restart is checked by
 * booting a new GameBoot on the old dataPath. After clicks that start timed work, game.Frames runs
 * the game long enough for that work to finish before the asserts.
 */
using Play;
using TMPro;
using Xunit;
using Zaltanix.Core.Game.Audio;
using zaltanix.idlechoco;
using zaltanix.kernel;
using zaltanix.ui;

namespace Tests
{
    /// <summary>
    /// Settings, account link, restart and the stats popup.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Opens the settings popup from the main menu and returns that popup for checks.
        /// </summary>
        private static SettingsPopup OpenSettings(GameBoot game)
        {
            game.Click("MainMenu", "OnSettingsButtonClick");
            return game.Menu<SettingsPopup>();
        }

        [Fact]
        public void TheMusicToggleMutesAndUnmutesAndIsKeptAcrossStarts()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            SettingsPopup settings = OpenSettings(game);
            // A fresh start has music on.
            Assert.True(settings.musicCheckbox.isSelected);

            game.Click("SettingsPopup", "OnMusicCheckboxClick");
            game.Frames(0.1f);
            Assert.True(game.Resolve<MusicSystem>().IsMute(AudioSystem.ECategory.MUSIC));
            Assert.False(settings.musicCheckbox.isSelected);
            Assert.False(game.Resolve<MusicSystem>().isMusicPlaying);
            // Sound effects stay on, because the toggle touches only the music category.
            Assert.True(settings.sfxCheckbox.isSelected);

            // A new boot on the same folder must read the muted setting back.
            game = new GameBoot(game.dataPath).CloseStartupPopups();
            settings = OpenSettings(game);
            Assert.False(settings.musicCheckbox.isSelected);
            game.Click("SettingsPopup", "OnMusicCheckboxClick");
            game.Frames(0.1f);
            Assert.True(settings.musicCheckbox.isSelected);
            Assert.True(game.Resolve<MusicSystem>().isMusicPlaying);
        }

        [Fact]
        public void AFirstLinkCreatesItAndRestartsIntoTheSavedGameASecondFindsIt()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.model.currentMoney = 1234;
            // Kept to compare with the model after the restart; NotSame below proves that a new
            // model was built.
            GameModel before = game.model;

            OpenSettings(game);
            game.Click("SettingsPopup", "OnInfoButtoClick");
            game.Click("SettingsPopup", "OnSocialConnectButtonClick");
            LabelPopup label = game.Menu<LabelPopup>();
            Assert.Equal(Language.Get("UI_SETTINGS_SUCCESS_LINKED_MESSAGE"), label.descriptionLabel.text);
            game.Click("LabelPopup", "OnAcceptButtonClick");
            // One second of frames lets the restart that follows the link run through.
            game.Frames(1f);

            // The restart saved the money played and starts from a clean screen: the main menu alone, shown afresh.
            Assert.StartsWith("[MainMenu]", Program.Show(game.container));
            Assert.Single(game.Resolve<MenuProvider>().menus, m => m.isVisible);
            Assert.Contains("social: connected", Program.Show(game.container));

            // Expects didRestart to be false and the kernel to be completed once that second of
            // frames has run.
            Assert.False(game.Resolve<RestartManager>().didRestart);
            Assert.True(game.Resolve<Kernel>().isCompleted);
            Assert.NotSame(before, game.model);
            // 1234 plus up to 10 earned since, so the money survived the restart through the save.
            Assert.InRange(game.model.currentMoney, 1234, 1244);
            Assert.Single(game.gameController.farmSystem.modelManager.models);

            OpenSettings(game);
            game.Click("SettingsPopup", "OnSocialConnectButtonClick");
            // The same LabelPopup instance is shown again, now with the already-linked text.
            Assert.True(label.isVisible);
            Assert.Equal(Language.Get("UI_SETTINGS_ALREADY_LINKED_MESSAGE"), label.descriptionLabel.text);
        }

        [Fact]
        public void TheStatsPopupShowsDronesCaughtAndPrestigesFromTheGameModelEveryFrame()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.model.dronesCaught = 3;
            game.model.prestigeDoneCount = 2;
            OpenSettings(game);
            game.Click("SettingsPopup", "OnInfoButtoClick");

            Assert.True(game.Menu<StatsPopup>().isVisible);
            // Rows 4 and 6 of the stats widgets hold drones caught and prestiges, matching the
            // values set above.
            Assert.Equal("3", Value(4));
            Assert.Equal("2", Value(6));

            game.model.dronesCaught = 4;
            // After one frame the label shows the new count, so the popup rereads the model each
            // frame.
            game.Frames(Program.FRAME);
            Assert.Equal("4", Value(4));
        }

        /// <summary>
        /// Reads the text of the value label in the given row of the stats popup; for row 4 the
        /// path is StatsPopup/_statWidgets[4]/_valueLabel.
        /// </summary>
        private static string Value(int row)
        {
            return Program.FindObject("StatsPopup/_statWidgets[" + row + "]/_valueLabel").GetComponent<TextMeshProUGUI>().text;
        }
    }
}
