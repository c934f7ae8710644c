using TMPro;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Quests.Warehouses;
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The current quest popup (main menu quest button while a quest is set): the quest's text, its
    /// progress against the goal and its state. The claim button, enabled once the quest is completed,
    /// takes the reward from the server and sets the next quest.
    /// </summary>
    public class QuestPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI questLabel;
        public TextMeshProUGUI progressLabel;
        public TextMeshProUGUI stateLabel;
        public BasicButton claimButton;
        public BasicButton disabledClaimButton;

        [Inject] private GameController _gameController;
        [Inject] private QuestsGroupsWarehouse _questsGroupsWarehouse;
        [Inject] private MenuProvider _menuProvider;

        public void OnInAnimationStart()
        {
            QuestStaticModel template = _gameController.model.currentQuest.Template;
            questLabel.text = string.Format(Language.Get("UI_QUEST_POPUP_" + template.goal_parameter[0], "UI"),
                template.local_goal_values[0].ToDotSeparated());
            Update();
        }

        /// <summary>
        /// Follows the progress while open.
        /// </summary>
        private void Update()
        {
            GameModel model = _gameController.model;
            progressLabel.text = model.currentLocalQuest.progressValue.ToDotSeparated() + "/"
                + model.currentQuest.Template.local_goal_values[0].ToDotSeparated();
            bool completed = IsQuestCompleted();
            stateLabel.text = Language.Get(completed ? "UI_QUEST_POPUP_COMPLETED" : "UI_QUEST_POPUP_IN_PROGRESS", "UI");
            claimButton.gameObject.SetActive(completed);
            disabledClaimButton.gameObject.SetActive(!completed);
        }

        /// <summary>
        /// As MainMenu.RefreshQuestButton decides it: the first goal value reached.
        /// </summary>
        private bool IsQuestCompleted()
        {
            GameModel model = _gameController.model;
            return model.currentLocalQuest.progressValue >= model.currentQuest.Template.local_goal_values[0];
        }

        /// <summary>
        /// Claims a completed quest, then the next quest (or challenge) is set and the main menu and
        /// quest sign follow; before completion nothing happens.
        /// </summary>
        public void OnClaimButtonClick()
        {
            if (!IsQuestCompleted())
            {
                return;
            }

            _questsGroupsWarehouse.Claim(_gameController.model.currentQuest, () =>
            {
                _gameController.SetNewQuest();
                _menuProvider.GetMenuNow<MainMenu>("MainMenu").RefreshNewQuestButton();
                Hide();
            }, Hide);
        }
    }
}
