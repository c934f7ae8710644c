/*
 * Startup task that credits money earned while the player was away and, when the absence was long
 * enough, shows a welcome back popup with the amounts. Earnings come from the farm system for the
 * span between the saved game timestamp and the server time. They are added even when no popup
 * follows.
 */
using System.Collections;
using zaltanix.coreserver.controllers;
using zaltanix.corebase.user;
using zaltanix.taskmanager;
using Zenject;
using zaltanix.ui;

namespace zaltanix.idlechoco
{
    public class TaskShowWelcomeBackPopup : Task
    {
        /// <summary>
        /// Shortest absence, in the same units as the timestamps, that shows the popup: 119 skips
        /// it, while 120 shows it if money was earned.
        /// </summary>
        private const int MIN_TIME = 120;

        [Inject] private FarmSystem _farmSystem;

        [Inject] private GameController _gameController;

        [Inject] private MenuProvider _menuProvider;

        [Inject] private ServerTimeController _serverTimeController;

        [Inject(Id = "localplayer")] private UserModel _userModel;

        protected override void DoStart()
        {
            int lastTimestamp = _gameController.model.timestamp;
            // With a negative saved timestamp nothing is credited and no popup appears.
            if (lastTimestamp < 0)
            {
                Complete();
                return;
            }
            int currentTimestamp = _serverTimeController.GetServerTimestamp();
            double moneyEarned = _farmSystem.CalculateSilosMoneyEarned(lastTimestamp, currentTimestamp);
            // Read before AddMoney so that the popup can show the balance as it was before the
            // credit.
            double oldMoney = _gameController.model.currentMoney;

            _gameController.model.AddMoney(moneyEarned);

            int elapsedTime = currentTimestamp - lastTimestamp;
            // Example: a saved time of 1000 and a current time of 1300 give 300 elapsed, enough
            // for the popup when money was earned and no tutorial runs.
            if (elapsedTime < MIN_TIME || moneyEarned == 0 || _userModel.isTutorialRunning == true)
            {
                Complete();
                return;
            }

            StartCoroutine(WaitAndShowWelcomeBackPopup(oldMoney, elapsedTime, moneyEarned));
        }

        private IEnumerator WaitAndShowWelcomeBackPopup(double oldMoney, int timeLapsed, double moneyEarned)
        {
            yield return null; //Waits one frame before showing the popup

            if (_userModel.isTutorialRunning == true)
            {
                // The popup is cancelled, but the task still completes so the startup goes on.
                Complete();
                yield break;
            }

            WelcomeBackPopup welcomeBackPopup = _menuProvider.GetMenuNow<WelcomeBackPopup>("WelcomeBackPopup");
            welcomeBackPopup.SetOldMoney(oldMoney);
            welcomeBackPopup.SetTimeLapsed(timeLapsed);
            welcomeBackPopup.SetMoneyEarned(moneyEarned);
            welcomeBackPopup.Show();

            while (welcomeBackPopup.isVisible)
            {
                yield return null;
            }

            Complete();
        }
    }
}
