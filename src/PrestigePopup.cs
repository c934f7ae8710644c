using TMPro;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The prestige popup (main menu button or the prestige building): the infinity seeds a
    /// prestige gives now, the seeds owned and their bonus; its button prestiges, disabled while
    /// no seed would be earned.
    /// </summary>
    public class PrestigePopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI seedsEarnedLabel;
        public TextMeshProUGUI seedsLabel;
        public TextMeshProUGUI seedsBonusLabel;
        public BasicButton prestigeButton;
        public BasicButton disabledPrestigeButton;

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;

        public void OnInAnimationStart()
        {
            Refresh();
        }

        /// <summary>
        /// Polled each frame while open, as the money earned raises the seeds to earn.
        /// </summary>
        private void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            GameModel model = _gameController.model;
            double seedsEarned = _farmSystem.GetPrestigeEarned();
            seedsEarnedLabel.text = "+" + seedsEarned.ToDotSeparated();
            seedsLabel.text = model.infinitySeeds.ToDotSeparated();
            seedsBonusLabel.text = string.Format(Language.Get("UI_PRESTIGE_POPUP_SEEDS_BONUS", "UI"),
                (model.infinitySeeds * _farmSystem.GetInfinitySeedsBonus() * 100).ToString("N0"));
            prestigeButton.gameObject.SetActive(seedsEarned > 0);
            disabledPrestigeButton.gameObject.SetActive(seedsEarned <= 0);
        }

        /// <summary>
        /// Hides the popup, then prestiges for the seeds earned now; nothing happens at none.
        /// </summary>
        public void OnPrestigeButtonClick()
        {
            double seedsEarned = _farmSystem.GetPrestigeEarned();
            if (seedsEarned <= 0)
            {
                return;
            }

            Hide();
            _gameController.DoPrestige(seedsEarned, false);
        }
    }
}
