/*
 * Checks money earned while the game was not running, in two ways. One pauses the frame loop while
 * its clock jumps forward. The other restarts a GameBoot on a save whose timestamp was pushed
 * back. The first compares money with the silos' full duration at the base rate, plus the frames
 * that follow. The second reads the welcome back popup's labels and the kernel's startup task,
 * which stays incomplete until the startup popups are closed.
 */
using System.Globalization;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using zaltanix.coreserver.controllers;
using zaltanix.idlechoco;
using zaltanix.kernel;

namespace Tests
{
    /// <summary>
    /// Offline earnings and welcome back.
    /// </summary>
    public class OfflineEarningsTests
    {
        [Fact]
        public void ResumeAfterAPauseLongerThanTheSilosPaysTheCappedAmount()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            double perSecond = game.model.baseMoneyEarnings;
            float silosDuration = game.gameController.GetTotalSilosDuration();
            double money = game.model.currentMoney;

            FrameLoop.SetPaused(true);
            // The jump exceeds the silos' total duration by 600 s, so the pay is capped at that
            // duration and the extra ten minutes add nothing.
            FrameLoop.AdvanceClock(silosDuration + 600);
            FrameLoop.SetPaused(false);
            game.Frames(30 * Program.FRAME);

            // For a silos duration D and a rate r, the capped pause pays D × r, and each of the 30
            // frames then adds r × FRAME, summed frame by frame.
            double expected = money + silosDuration * perSecond;
            for (int i = 0; i < 30; i++)
            {
                expected += perSecond * Program.FRAME;
            }
            Assert.Equal(expected, game.model.currentMoney, 6);
        }

        [Fact]
        public void AStartAfterAnOldSaveShowsWhatTheSilosEarnedAStartJustAfterOneShowsNothing()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            SaveSystem saveSystem = game.Resolve<SaveSystem>();
            // A save made just now leaves no gap, so the next boot on the same data shows no
            // welcome back popup.
            saveSystem.Save();

            game = new GameBoot(game.dataPath);
            Assert.False(game.Menu<WelcomeBackPopup>().isVisible);

            saveSystem = game.Resolve<SaveSystem>();
            SaveModel save = saveSystem.LoadLocalSave();
            // Backdating the save by 300 s on the server clock creates the offline gap that the
            // popup reports.
            save.timestamp = game.Resolve<ServerTimeController>().GetServerTimestamp() - 300;
            saveSystem.Save(save);
            game = new GameBoot(game.dataPath);

            WelcomeBackPopup popup = game.Menu<WelcomeBackPopup>();
            Assert.True(popup.isVisible);
            Assert.Equal(((int)save.money).ToString(), popup.oldMoneyLabel.text);
            // About 300 s at the starter farm's rate (the next start's clock begins at the wall clock).
            double earned = double.Parse(popup.moneyEarnedLabel.text.TrimStart('+'), CultureInfo.InvariantCulture);
            // The range of 290 to 301 times the base rate allows for the clock difference noted
            // above.
            Assert.InRange(earned, game.model.baseMoneyEarnings * 290, game.model.baseMoneyEarnings * 301);
            // Money can exceed the saved amount plus the earnings, so only a lower bound is
            // checked.
            Assert.True(game.model.currentMoney >= save.money + earned);

            // Single fails if the kernel holds no such task or more than one.
            TaskShowWelcomeBackPopup task = game.Resolve<Kernel>().startupTasks.OfType<TaskShowWelcomeBackPopup>().Single();
            Assert.False(task.isCompleted);
            game.CloseStartupPopups();
            Assert.True(task.isCompleted);
        }
    }
}
