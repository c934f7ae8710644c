using AdsStandIn;
using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver.controllers;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The earnings multiplier popup (main menu video button): a rewarded video watched adds one
    /// video power-up.
    /// </summary>
    public class MultiplyEarningsPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI descriptionLabel;
        public TextMeshProUGUI timeLeftLabel;
        public BasicButton watchButton;

        [Inject] private GameController _gameController;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private ServerTimeController _serverTimeController;

        public void OnInAnimationStart()
        {
            descriptionLabel.text = string.Format(Language.Get("UI_MULTIPLY_EARNINGS_POPUP_DESCRIPTION", "UI"),
                _gameStaticModel.GetGameConfig().video_power_up, ((float)_gameController.GetVideoBonusDuration()).ToLongReadableTime());
            Refresh();
        }

        /// <summary>
        /// Polled each frame while open, so the time left runs down.
        /// </summary>
        private void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            int timeLeft = Mathf.Max(_gameController.model.finishVideoPowerUpTimestamp - _serverTimeController.GetServerTimestamp(), 0);
            timeLeftLabel.text = string.Format(Language.Get("UI_MULTIPLY_EARNINGS_POPUP_TIME_LEFT", "UI"),
                timeLeft.ToShortReadableTime(), _gameController.GetMaxVideoPowerUpDuration().ToShortReadableTime());
        }

        /// <summary>
        /// Plays a rewarded video; once it has been watched, adds a video power-up.
        /// </summary>
        public void OnWatchButtonClick()
        {
            RewardedVideo.Show(() =>
            {
                _gameController.AddVideoPowerUp();
                Refresh();
            });
        }
    }
}
