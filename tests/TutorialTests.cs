/*
 * Tests tutorial actions run through Program.RunAction and the main, evolve and rate flows driven
 * by the game controller. Action builds the "action" command line for single steps, such as
 * showing dialogs or resetting the map. The remaining tests read the tutorial controllers'
 * progress, which only moves forward and stops at TutorialController.FINISHED_PROGRESS. Screen
 * text from Program.Show and menu visibility are the main evidence checked.
 */
using Play;
using UnityEngine;
using Xunit;
using zaltanix.idlechoco;
using zaltanix.tutorial;

namespace Tests
{
    /// <summary>
    /// Tutorials and their actions.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>
        /// Prepends "action" to the words, so Action("HideDialog") runs ["action", "HideDialog"].
        /// </summary>
        private static void Action(params string[] words)
        {
            string[] parts = new string[words.Length + 1];
            parts[0] = "action";
            words.CopyTo(parts, 1);
            Program.RunAction(parts);
        }

        [Fact]
        public void ADialogShowsOnItsSideAndWaitUntilPlantsFinishesOnlyAtItsTarget()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();

            Action("ShowDialog", "dialogKey=TUTORIAL_SCIENTIST", "dialogSide=RIGHT", "dialogFace=SCIENTIST");
            string screen = Program.Show(game.container);
            // With dialogSide=RIGHT the text goes to index 1, and index 0 is absent from the
            // screen.
            Assert.Contains("dialogLabels[1]: I run the laboratory.", screen);
            Assert.DoesNotContain("dialogLabels[0]", screen);
            Assert.Contains("faceImages[1]: icon_scientific_face", screen);
            // Showing the dialog plays the ui_tab_click sound.
            Assert.Contains("ui_tab_click", game.Resolve<MusicSystem>().recentSounds);
            Action("HideDialog");
            Assert.False(game.Menu<TutorialDialogMenu>().isVisible);

            Action("ResetMapToLevel0");
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            Assert.Equal(0d, farm.plants);
            // The reset leaves farm 0 with no plants and its mayor at the map's tutorial spot.
            Assert.Equal(game.gameController.mapController.mayorTutorialTransform.position, farm.mayor.transform.position);

            Action("ShowGoal", "titleKey=TUTORIAL_GOAL_PLANTS");
            Action("WaitUntilPlants", "targetPlants=3");
            PlayMakerFSM fsm = game.gameController.mainTutorial.GetComponent<PlayMakerFSM>();
            game.Tap("Belt0");
            game.Tap("Belt0");
            // After two taps of three, the FSM still waits and the goal slider reads 2/3 to 3
            // decimals. The third tap reaches the target and the FSM goes idle.
            Assert.False(fsm.isIdle);
            Assert.Equal(2f / 3f, game.Menu<TutorialGoalMenu>().slider.value, 3);
            game.Tap("Belt0");
            Assert.True(fsm.isIdle);
        }

        [Fact]
        public void AFirstStartRunsTheMainTutorialAndSkipsTheDaysPopupsALaterStartDoesNot()
        {
            GameBoot game = new GameBoot();
            // A first start runs the main tutorial to the finish in that session and keeps the
            // daily reward closed.
            Assert.True(game.gameController.userModel.wasMainTutorialShownThisSession);
            Assert.Equal(TutorialController.FINISHED_PROGRESS, game.gameController.mainTutorial.GetProgress());
            Assert.False(game.Menu<DailyRewardPopup>().isVisible);

            Application.Quit();
            game = new GameBoot(game.dataPath);
            // After a quit and a restart the tutorial is not shown again, and the daily reward
            // appears.
            Assert.False(game.gameController.userModel.wasMainTutorialShownThisSession);
            Assert.True(game.Menu<DailyRewardPopup>().isVisible);
        }

        [Fact]
        public void SetProgressOnlyGoesForwardAndKeepsTheFinishedMark()
        {
            GameBoot game = new GameBoot();
            IdleChocoTutorialController tutorial = game.gameController.evolveTutorial;

            // SetProgress returns true only for a value above the current one and not beyond
            // FINISHED_PROGRESS: 5 is accepted, while 3 and a repeated 5 are refused.
            Assert.True(tutorial.SetProgress(5));
            Assert.False(tutorial.SetProgress(3));
            Assert.False(tutorial.SetProgress(5));
            Assert.Equal(5, tutorial.GetProgress());
            Assert.True(tutorial.SetProgress(TutorialController.FINISHED_PROGRESS));
            // Values past or equal to the finished mark are refused, and a finished tutorial
            // cannot be enabled.
            Assert.False(tutorial.SetProgress(TutorialController.FINISHED_PROGRESS + 1));
            Assert.False(tutorial.SetProgress(TutorialController.FINISHED_PROGRESS));
            Assert.Equal(TutorialController.FINISHED_PROGRESS, tutorial.GetProgress());
            Assert.False(tutorial.CanBeEnabled());
        }

        [Fact]
        public void TheEvolveTutorialStartsOnceTheFirstFarmCanAffordItsEvolutionAndTheRatePopupOpensOnce()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmSystem farmSystem = game.gameController.farmSystem;
            FarmModel farm = farmSystem.GetModel(0);
            IdleChocoTutorialController tutorial = game.gameController.evolveTutorial;
            farm.fruitLevelDiscovered = 1;
            // With fruit level 1 discovered, money one short of evolve_prices[1] must not start
            // the tutorial, but the exact price does.
            game.model.currentMoney = farm.staticModel.evolve_prices[1] - 1;

            // UpdateTutorialStatus is called directly rather than waiting for frames to run it.
            farmSystem.UpdateTutorialStatus();
            Assert.False(tutorial.isRunning);
            game.model.currentMoney = farm.staticModel.evolve_prices[1];
            farmSystem.UpdateTutorialStatus();
            Assert.True(tutorial.isRunning);
            Assert.True(game.gameController.userModel.isTutorialRunning);

            // With no steps to run (no FSM graph) it ends at once, finished, and is not started again.
            game.Frames(0.1f);
            // 0.1 s later the tutorial is no longer running and stands at FINISHED_PROGRESS.
            Assert.False(tutorial.isRunning);
            Assert.False(game.gameController.userModel.isTutorialRunning);
            Assert.Equal(TutorialController.FINISHED_PROGRESS, tutorial.GetProgress());

            // Total earnings of app_review_total_money[0] open the rate popup within 0.1 s, and
            // cancelling closes it.
            game.model.totalMoneyEarned = game.gameController.gameStaticModel.GetGameConfig().app_review_total_money[0];
            game.Frames(0.1f);
            RatePopup popup = game.Menu<RatePopup>();
            Assert.True(popup.isVisible);
            popup.OnCancelButtonClick();
            game.Frames(0.1f);
            Assert.False(popup.isVisible);
        }
    }
}
