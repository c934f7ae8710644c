/*
 * Drives the main menu's quest and Google Play buttons through a GameBoot host, which starts the
 * game, closes its startup popups, calls handlers by object and method name and runs frames. The
 * quest test toggles the model's current local quest to choose between the quest popup and the
 * challenges popup. The sign-in test checks the authentication system, a saved preference flag and
 * the button's colour. It then boots again on the same data path to show that the sign-in carries
 * over and that an achievement reaches the kept Play Games file.
 */
using System.IO;
using Play;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Utils;
using zaltanix.idlechoco;
using zaltanix.ui;

namespace Tests
{
    /// <summary>
    /// The main menu's buttons, clicked through the host.
    /// </summary>
    public class MainMenuButtonsTests
    {
        [Fact]
        public void QuestButtonOpensQuestPopupWhileAQuestIsSetElseChallengesPopup()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            // The starter state must already hold a local quest, or the first click would open the
            // challenges popup instead.
            Assert.NotNull(game.model.currentLocalQuest);

            game.Click("MainMenu", "OnQuestButtonClick");
            Assert.True(game.Menu<QuestPopup>().isVisible);
            Assert.False(game.Menu<ChallengesPopup>().isVisible);

            // Closes the quest popup through the native back path; the visibility check waits for
            // half a second of frames.
            NativeBackButtonController.OnBackButton();
            game.Frames(0.5f);
            Assert.False(game.Menu<QuestPopup>().isVisible);

            // Clearing the quest is the only change between the two clicks, so it alone makes the
            // handler pick the challenges popup.
            game.model.currentLocalQuest = null;
            game.Click("MainMenu", "OnQuestButtonClick");
            Assert.True(game.Menu<ChallengesPopup>().isVisible);
            Assert.False(game.Menu<QuestPopup>().isVisible);
        }

        [Fact]
        public void GooglePlayButtonSignsInKeepsItAndShowsConnectedAndTheNextStartSignsInBeforeTheLoad()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            IAuthenticationSystem authentication = game.Resolve<IAuthenticationSystem>();
            MainMenu mainMenu = game.Menu<MainMenu>();
            ColorLibrary colors = game.Resolve<ColorLibrary>();
            Assert.False(authentication.IsAuthenticated());
            Assert.Equal(colors.GetAssociatedColor("googlePlayButtonDisconnected"), mainMenu.googlePlayButton.icon.color);

            // Money sits exactly at the first cash achievement's threshold, which the next start's
            // file check expects to find unlocked.
            game.model.currentMoney = FarmSystem.achievement_cash_money[0];
            game.Click("MainMenu", "OnGooglePlayButtonClick");

            Assert.True(authentication.IsAuthenticated());
            Assert.NotNull(authentication.GetUserId());
            Assert.True(PlayerPrefsX.GetBool("HasBeenAuthenticated"));
            Assert.Equal(colors.GetAssociatedColor("googlePlayButtonConnected"), mainMenu.googlePlayButton.icon.color);

            // The next start signs in before the load, whose re-check of achievements unlocks the money's.
            Application.Quit();
            // Reuses the first run's data path, so the saved preference flag and playgames.json
            // carry into the new boot.
            game = new GameBoot(game.dataPath).CloseStartupPopups();
            Assert.True(game.Resolve<IAuthenticationSystem>().IsAuthenticated());
            // Program.Show renders the container's state as text, and the sign-in must appear
            // there as connected.
            Assert.Contains("social: connected", Program.Show(game.container));
            Assert.Contains("CASH_MONEY_1", File.ReadAllText(Path.Combine(game.dataPath, "playgames.json")));
        }
    }
}
