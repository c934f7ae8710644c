/*
 * Drives the first farm's conveyor belt through real EasyTouch input, with GameBoot.Tap for single
 * taps and the Hold helper for a stream of touch downs, then checks plants, resistance and hold
 * taps on the live FarmModel. Each test boots a fresh game in its own data folder, so no test sees
 * another's plants or research.
 */
using HedgehogTeam.EasyTouch;
using Play;
using UnityEngine;
using Xunit;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Tapping and holding the conveyor belt.
    /// </summary>
    public class BeltTapTests
    {
        [Fact]
        public void ATapAddsAPlantAndSpendsResistanceTapsWithNoneLeftFailUntilItRegenerates()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            double plants = farm.plants;
            float resistance = farm.resistance;

            game.Tap("Belt0");

            Assert.Equal(plants + 1, farm.plants);
            Assert.Equal(resistance - 1, farm.resistance);
            // The multiplier is only checked to have risen above 1, so the test does not tie
            // itself to any one step size.
            Assert.True(farm.tapValueMultiplier > 1);

            // A tap spends a whole point of resistance, so 0.5 must be too little for the next tap
            // to add a plant.
            farm.resistance = 0.5f;
            game.Tap("Belt0");
            Assert.Equal(plants + 1, farm.plants);

            // Runs one second past the farm's regen wait, so at least one full point has come back
            // before the third tap.
            game.Frames(farm.staticModel.resistance_regen_wait + 1f);
            Assert.True(farm.resistance >= 1);
            game.Tap("Belt0");
            Assert.Equal(plants + 2, farm.plants);
        }

        [Fact]
        public void HoldingTheBeltTapsAtTheHoldRateOnlyOnceTheResearchGivesOne()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            double plants = farm.plants;

            // Without the research, holding for two seconds adds nothing.
            Hold(game, "Belt0", 2f);
            Assert.Equal(plants, farm.plants);

            ResearchModel research = game.model.GetResearchByTemplateId("BAKER_SIMON");
            research.level = 1;
            game.gameController.farmSystem.RefreshResearch(farm, research.type);
            Hold(game, "Belt0", 2f);

            // holdPlants taps a second, the first one after 1/holdPlants seconds.
            int holdPlants = game.model.holdPlants;
            Assert.True(holdPlants > 0);
            // Worked example: with holdPlants 3, two seconds of hold give 2 × 3 − 1 = 5 new
            // plants.
            Assert.Equal(plants + 2 * holdPlants - 1, farm.plants);
        }

        [Fact]
        public void ATapDoesNothingUnderAPopupOrWhileSelectionIsInvalid()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            double plants = farm.plants;

            // The silo tap opens SilosPopup, so the belt tap below lands under a popup and must be
            // ignored.
            game.Tap("Silo0");
            game.Tap("Belt0");
            Assert.Equal(plants, farm.plants);

            // Back closes the popup, and half a second of frames lets the close finish before the
            // next check.
            zaltanix.ui.NativeBackButtonController.OnBackButton();
            game.Frames(0.5f);
            Assert.False(game.Menu<SilosPopup>().isVisible);
            // Filtering on INVALID leaves the belt as the only change from the earlier successful
            // taps, so the failed tap is due to the selection alone.
            game.Resolve<SelectSystem>().Filter(SelectController.eType.INVALID, 0);
            game.Tap("Belt0");
            Assert.Equal(plants, farm.plants);
        }

        /// <summary>
        /// A hold as the host's: a touch down each frame, then a touch up.
        /// </summary>
        private static void Hold(GameBoot game, string path, float seconds)
        {
            Vector2 point = Program.TapPoint(path);
            // The frame count is rounded rather than truncated, so a quotient that falls just
            // short of a whole number still runs its last frame.
            for (int i = 0; i < (int)System.Math.Round(seconds / Program.FRAME); i++)
            {
                EasyTouch.RaiseTouchDown(point);
                game.Frames(Program.FRAME);
            }
            EasyTouch.RaiseTouchUp(point);
        }
    }
}
