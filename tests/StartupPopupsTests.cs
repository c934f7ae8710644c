/*
 * Tests what happens at start and on the native back button: the quit dialog, user registration
 * and login, forced user ids, and the daily reward popup. Most tests boot through GameBoot.
 * StartForced instead boots with Program.Boot, so it can change CoreServerSettings and subscribe
 * to LoginErrorEvent before any frame runs. A second start on the same dataPath checks what the
 * first one stored, such as the user id and the day's reward.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.idlechoco;
using zaltanix.kernel;
using zaltanix.ui;
using Zaltanix.Messaging;
using Zenject;

namespace Tests
{
    public class StartupPopupsTests
    {
        private static string UserId(DiContainer container)
        {
            return container.ResolveId<UserModel>(GameInstaller.LOCAL_PLAYER).id_user;
        }

        /// <summary>
        /// Presses the native back button and runs one frame so the popups react.
        /// </summary>
        private static void Back(GameBoot game)
        {
            NativeBackButtonController.OnBackButton();
            game.Frames(Program.FRAME);
        }

        [Fact]
        public void BackOpensTheQuitDialogAndItsAcceptSavesAndQuits()
        {
            // The quit dialog is fetched once, and the same instance is checked on each press.
            GameBoot game = GameBoot.Returning().CloseStartupPopups();
            ConfirmationPopup dialog = game.Menu<ConfirmationPopup>();
            Back(game);
            Assert.True(dialog.isVisible);
            Assert.Equal(Language.Get("UI_QUIT_GAME"), dialog.descriptionLabel.text);
            Back(game);
            Assert.False(dialog.isVisible);

            // Over the wait popup, back asks to quit instead of closing it.
            game.Click("MainMenu/saleButtonWidgets[0]", "OnButtonClick");
            game.Click("SalePopup", "OnBuyButtonClick");
            // Pressed without a frame: the wait popup stays visible, and the quit dialog is now
            // the top popup above it.
            NativeBackButtonController.OnBackButton();
            Assert.True(game.Menu<WaitPopup>().isVisible);
            Assert.Same(dialog, game.Resolve<MenuController>().PeekTopPopup());
            Back(game);
            // After these two presses both the quit dialog and the sale popup are hidden.
            Back(game);
            Assert.False(game.Menu<SalePopup>().isVisible);

            Back(game);
            // Back reopens the quit dialog. After 5 s of frames it is accepted, and the stored
            // money must match the model's money at that time.
            game.Frames(5f);
            game.Click("ConfirmationPopup", "OnAcceptButtonClick");
            Assert.True(Application.isQuitRequested);
            Assert.Equal(game.model.currentMoney, game.Resolve<SaveSystem>().LoadLocalSave().money);
        }

        [Fact]
        public void AFirstStartRegistersAndASecondLogsInAsTheSameUser()
        {
            GameBoot first = new GameBoot().CloseStartupPopups();
            string userId = UserId(first.container);
            Assert.False(string.IsNullOrEmpty(userId));

            GameBoot second = new GameBoot(first.dataPath).CloseStartupPopups();
            Assert.Equal(userId, UserId(second.container));
        }

        /// <summary>
        /// A start on that data folder with a forced user id (before its first frame), and the
        /// login errors it sent.
        /// </summary>
        private static List<LoginErrorEvent> StartForced(string dataPath, bool forceRegister, out DiContainer container)
        {
            // Boots without running frames, so the forced settings below apply before the first
            // login attempt.
            container = Program.Boot(dataPath);
            CoreServerSettings settings = container.Resolve<CoreServerSettings>();
            settings.ForceUserId = true;
            settings.ForcedUserId = "7";
            settings.ForceRegister = forceRegister;
            List<LoginErrorEvent> errors = new List<LoginErrorEvent>();
            // Subscribed before RunFrames, so errors raised during the first second are captured.
            container.Resolve<IMessageBus>().Subscribe<LoginErrorEvent>(errors.Add);
            Program.RunFrames(1f);
            return errors;
        }

        [Fact]
        public void AForcedUnknownUserFailsTheLoginUnlessForceRegisterRegisters()
        {
            // A fresh GUID folder that the second StartForced reuses.
            string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            DiContainer container;

            // A fresh device with a forced id logs in rather than registering, and the start waits.
            List<LoginErrorEvent> errors = StartForced(dataPath, false, out container);
            // Exactly one error, UserNotFound, is raised, and the login task stays unfinished, so
            // the start waits.
            Assert.Equal(ErrorCodes.UserNotFound, Assert.Single(errors).errorCode);
            Assert.False(container.Resolve<Kernel>().startupTasks.OfType<TaskIdleChocoLoginOrRegister>().Single().isCompleted);

            errors = StartForced(dataPath, true, out container);
            Assert.Empty(errors);
            // With ForceRegister the user is registered, and its id is "1" rather than the forced
            // "7".
            Assert.Equal("1", UserId(container));
            Assert.True(container.Resolve<Kernel>().startupTasks.OfType<TaskIdleChocoLoginOrRegister>().Single().isCompleted);
        }

        [Fact]
        public void TheDailyRewardHoldsTheStartUntilClosedAndIsClaimedOncePerDay()
        {
            GameBoot game = GameBoot.Returning();
            DailyRewardPopup popup = game.Menu<DailyRewardPopup>();
            Assert.True(popup.isVisible);
            // 2 s pass and the sale popup has not opened, because the open daily reward holds the
            // start.
            game.Frames(2f);
            Assert.False(game.Menu<SalePopup>().isVisible);

            game.Click("DailyRewardPopup", "OnClaimButtonClick");
            Assert.False(popup.isVisible);
            // Claiming brings the gems label to 70.
            Assert.Equal("70", game.Menu<MainMenu>().gemsLabel.text);
            // Back asks to quit while the start still runs.
            NativeBackButtonController.OnBackButton();
            Assert.True(game.Menu<ConfirmationPopup>().isVisible);
            game.Frames(0.5f);
            // Half a second after the claim, the start continues to the sale popup.
            Assert.True(game.Menu<SalePopup>().isVisible);

            GameBoot second = new GameBoot(game.dataPath);
            // A second start on the same folder skips the daily reward but still shows the sale
            // popup, and the gems are still 70.
            Assert.False(second.Menu<DailyRewardPopup>().isVisible);
            Assert.True(second.Menu<SalePopup>().isVisible);
            Assert.Equal("70", second.Menu<MainMenu>().gemsLabel.text);
        }
    }
}
