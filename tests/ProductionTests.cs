/*
 * Checks idle income against formulas rebuilt from the farm's static data, along with the main
 * menu's labels and the video power-up's multiplier, stacking and expiry. Each test boots a fresh
 * game, then sets the model or calls handlers by name. It advances frames in Program.FRAME steps
 * and, where time matters, reads the ServerTimeController. The last test sets plant counts across
 * the transport and crop limits, then reads the farm's warning modes and the alerts on the
 * mechanic and the kitchen.
 */
using System;
using Play;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;
using zaltanix.idlechoco;

namespace Tests
{
    /// <summary>
    /// Idle production, the main screen's live values and the video power-up.
    /// </summary>
    public class ProductionTests
    {
        [Fact]
        public void FramesPayTheStarterFarmsIncomeAndTheMainMenuShowsIt()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            FarmStaticModel data = farm.staticModel;
            // The rule from the data: plants times fruits per plant, capped by vehicles and trucks,
            // per minute, at the level's fruit value.
            double fruits = Math.Floor(farm.plants) * data.fruits_per_plant;
            // Capacity is the lower of the first vehicle level's fruits and the first truck
            // level's boxes, converted to fruits.
            double capacity = Math.Min(data.vehicle_max_fruits[0], data.truck_max_boxes[0] * data.fruits_per_box);
            // Example: 10 plants × 3 fruits = 30, capped at a capacity of 20, gives 20 / 60 × 2 ≈
            // 0.667 per second at a fruit value of 2.
            double perSecond = Math.Min(fruits, capacity) / 60 * data.fruit_values[0];
            double expected = game.model.currentMoney;
            // Adds the rate once per frame for the 120 frames run below.
            for (int i = 0; i < 120; i++)
            {
                expected += perSecond * Program.FRAME;
            }

            game.Frames(120 * Program.FRAME);

            Assert.Equal(expected, game.model.currentMoney, 6);
            Assert.Equal(perSecond, game.model.moneyEarnings, 9);
            MainMenu mainMenu = game.Menu<MainMenu>();
            string unit;
            // Both formatters hand back the unit through the out argument; only the returned text
            // is compared with the labels.
            Assert.Equal(game.model.currentMoney.ToLongUnit(out unit), mainMenu.moneyLabel.text);
            Assert.Equal(perSecond.ToPerSecondUnit(out unit), mainMenu.moneyEarningsLabel.text);
            // The drone's reward base: at least the last farm's fruit value.
            Assert.Equal(Math.Max(perSecond, data.fruit_values[0]), game.gameController.farmSystem.GetMoneyEarningsWithMinimum());
        }

        [Fact]
        public void TheVideoPowerUpMultipliesIncomeAddsUpToItsMaximumAndRunsOut()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            GameConfigStaticModel config = game.Resolve<GameStaticModel>().GetGameConfig();
            ServerTimeController clock = game.Resolve<ServerTimeController>();
            MainMenu mainMenu = game.Menu<MainMenu>();
            double baseEarnings = game.model.moneyEarnings;

            // Two clicks stack two durations onto the finish timestamp.
            game.Click("GameController", "AddVideoPowerUp");
            game.Click("GameController", "AddVideoPowerUp");
            Assert.Equal(clock.GetServerTimestamp() + 2 * config.video_power_up_duration, game.model.finishVideoPowerUpTimestamp);
            game.Frames(Program.FRAME);
            // The time left is measured after the frame, matching what the label shows at that
            // moment.
            int left = game.model.finishVideoPowerUpTimestamp - clock.GetServerTimestamp();
            Assert.Equal(baseEarnings * config.video_power_up, game.model.moneyEarnings, 9);
            Assert.True(mainMenu.timeLeftLabel.gameObject.activeInHierarchy);
            Assert.Equal(left.ToShortReadableTime(), mainMenu.timeLeftLabel.text);

            // Clicks as many times as one duration fits into the maximum, on top of the two
            // earlier clicks, so the finish is clamped to now plus the maximum. With 30 minutes
            // per video and a 4-hour cap, for example, ten durations would be capped at eight.
            for (int i = 0; i < config.max_video_power_up_duration / config.video_power_up_duration; i++)
            {
                game.Click("GameController", "AddVideoPowerUp");
            }
            Assert.Equal(clock.GetServerTimestamp() + config.max_video_power_up_duration, game.model.finishVideoPowerUpTimestamp);

            // Advancing the clock by the full maximum passes the finish, so the next frame drops
            // back to base income and hides the timer.
            FrameLoop.AdvanceClock(config.max_video_power_up_duration);
            game.Frames(Program.FRAME);
            Assert.Equal(baseEarnings, game.model.moneyEarnings, 9);
            Assert.False(mainMenu.timeLeftLabel.gameObject.activeInHierarchy);
        }

        [Fact]
        public void AVideoWatchedFromThePopupAddsAVideoPowerUpOnceItHasPlayed()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            game.Click("MainMenu", "OnVideoButtonClick");
            game.Click("MultiplyEarningsPopup", "OnWatchButtonClick");
            // The watch click alone adds nothing; the power-up arrives after a frame, once the
            // video has played.
            Assert.Equal(0, game.model.finishVideoPowerUpTimestamp);

            game.Frames(Program.FRAME);
            int now = game.Resolve<ServerTimeController>().GetServerTimestamp();
            Assert.Equal(now + game.gameController.GetVideoBonusDuration(), game.model.finishVideoPowerUpTimestamp);
            // The label pairs the time left with the cap.
            Assert.Equal("30m left (up to 4h)", game.Menu<MultiplyEarningsPopup>().timeLeftLabel.text);
        }

        [Fact]
        public void FullTransportAndFullCropRaiseTheMechanicsAndTheKitchensAlerts()
        {
            GameBoot game = new GameBoot().CloseStartupPopups();
            FarmModel farm = game.gameController.farmSystem.GetModel(0);
            CookingController kitchen = game.gameController.mapController.farms[0].crops[0].cropTransform
                .GetComponentInChildren<CookingController>(true);
            GameObject mechanicAlert = farm.mechanic.alertTransformPoint.gameObject;

            // Plants enough to fill the lower of the vehicle and truck capacities while staying
            // under the crop maximum, so only the transport warning is raised.
            farm.plants = Math.Min(farm.vehicleCapacity, farm.truckFruitCapacity) / farm.staticModel.fruits_per_plant;
            game.Frames(Program.FRAME);
            Assert.Equal(FarmModel.eWarningMode.ENABLED, farm.vehicleWarningMode);
            Assert.True(mechanicAlert.activeSelf);
            Assert.False(kitchen.alert.activeSelf);

            // A full crop turns on the crop warning and the kitchen's alert.
            farm.plants = farm.maxPlants;
            game.Frames(Program.FRAME);
            Assert.Equal(FarmModel.eWarningMode.ENABLED, farm.cropWarningMode);
            Assert.True(kitchen.alert.activeSelf);

            // A single plant is below both thresholds, so both alerts clear.
            farm.plants = 1;
            game.Frames(Program.FRAME);
            Assert.False(mechanicAlert.activeSelf);
            Assert.False(kitchen.alert.activeSelf);
        }
    }
}
