/*
 * Checks what a tap opens or triggers on the map: the silo, the laboratories of later farms, the
 * select filter that decides which object type may take taps, and a drone that is caught. Popups
 * opened here are closed with the Back helper before the next tap.
 */
using UnityEngine;
using Xunit;
using zaltanix.idlechoco;
using zaltanix.ui;

namespace Tests
{
    /// <summary>
    /// A tap on a building opens its screen.
    /// </summary>
    public class BuildingTapTests
    {
        [Fact]
        public void TheSiloOpensSilosAndTheNextFarmsLaboratoryOffersThatFarm()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();

            game.Tap("Silo0");
            Assert.True(game.Menu<SilosPopup>().isVisible);
            Back(game);

            game.Tap("Laboratory1");
            BuyFarmPopup buyFarm = game.Menu<BuyFarmPopup>();
            Assert.True(buyFarm.isVisible);
            // Laboratory1 opens the offer for farm type index 1.
            Assert.Equal(1, buyFarm.farmTypeIndex);
            Back(game);

            // Only the next farm is offered.
            game.Tap("Laboratory2");
            // Laboratory2 belongs to a farm that is not next in line, so no popup opens at all.
            Assert.Null(game.Resolve<MenuController>().PeekTopPopup());
        }

        [Fact]
        public void AFilterLetsOnlyItsTypeThrough()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            double plants = farm.plants;
            // With the filter on belt 0, only that belt's taps count; the silo tap below opens
            // nothing.
            game.Resolve<SelectSystem>().Filter(SelectController.eType.CONVEYOR_BELT, 0);

            game.Tap("Silo0");
            Assert.Null(game.Resolve<MenuController>().PeekTopPopup());
            game.Tap("Belt0");
            Assert.Equal(plants + 1, farm.plants);

            game.Resolve<SelectSystem>().Unfilter();
            game.Tap("Silo0");
            Assert.True(game.Menu<SilosPopup>().isVisible);
        }

        [Fact]
        public void ATappedDroneIsCaughtAndCounted()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            // Waits in five-second steps, at most 20 steps or 100 seconds of game time, until a
            // drone shows up.
            for (int i = 0; i < 20 && Object.FindObjectOfType<DroneController>() == null; i++)
            {
                game.Frames(5f);
            }
            double money = game.model.currentMoney;

            game.Tap("Drone");

            Assert.Equal(1, game.model.dronesCaught);
            Assert.True(game.model.currentMoney > money);
            // Once caught, no DroneController is left in the scene.
            Assert.Null(Object.FindObjectOfType<DroneController>());
        }

        /// <summary>
        /// Presses the back button and runs half a second so the popup has closed before the next
        /// tap.
        /// </summary>
        private static void Back(GameBoot game)
        {
            NativeBackButtonController.OnBackButton();
            game.Frames(0.5f);
        }
    }
}
