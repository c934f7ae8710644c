using TMPro;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The challenges popup (main menu quest button while no quest is set): per farm, the level the
    /// current challenge needs and the plants it asks against the farm's plants, or a line saying
    /// no challenge is open.
    /// </summary>
    public class ChallengesPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI[] farmLabels;
        public TextMeshProUGUI noChallengeLabel;

        [Inject] private GameController _gameController;
        [Inject] private FarmSystem _farmSystem;

        public void OnInAnimationStart()
        {
            Update();
        }

        /// <summary>
        /// Follows the farms' plants while open; local_goal_values holds a (level, plants) pair per farm.
        /// </summary>
        private void Update()
        {
            Quest challenge = _gameController.model.currentChallenge;
            noChallengeLabel.gameObject.SetActive(challenge == null);
            for (int i = 0; i < farmLabels.Length; i++)
            {
                bool asked = challenge != null && i * 2 < challenge.Template.local_goal_values.Length;
                farmLabels[i].gameObject.SetActive(asked);
                if (asked)
                {
                    FarmModel farmModel = _farmSystem.GetModel(i);
                    farmLabels[i].text = string.Format(Language.Get("UI_CHALLENGES_POPUP_FARM", "UI"),
                        Language.Get(farmModel.staticModel.id, "FARMS"), challenge.Template.local_goal_values[i * 2],
                        farmModel.plants.ToDotSeparated(), challenge.Template.local_goal_values[i * 2 + 1].ToDotSeparated());
                }
            }
        }
    }
}
