using TMPro;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Quests.Warehouses;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.json;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The daily reward popup shown at start when the daily quest is completed and not claimed;
    /// the start waits until it is closed. Its claim button takes the reward from the server.
    /// </summary>
    public class DailyRewardPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI rewardLabel;

        [Inject] private QuestsGroupsWarehouse _questsGroupsWarehouse;
        [Inject] private CallFactory _callFactory;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private UserController _userController;
        [Inject(Id = "localplayer")] private UserModel _userModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

        private Quest _quest;

        public void OnInAnimationStart()
        {
            QuestGroup dailyQuests = _questsGroupsWarehouse.Find("DAILY_QUEST");
            _quest = dailyQuests.Quests[dailyQuests.Data.quests[0]];
            rewardLabel.text = "+ " + _quest.Template.resource_amounts[0].ToDotSeparated() + " "
                + Language.Get(_quest.Template.resource_ids[0], "RESOURCES");
        }

        /// <summary>
        /// Claims the reward; the popup closes either way, and an unclaimed reward is offered again
        /// at the next start.
        /// </summary>
        public void OnClaimButtonClick()
        {
            CallClaimQuest call = _callFactory.Create<CallClaimQuest>();
            call.questId = _quest.Id;
            call.Call(reply =>
            {
                _jsonSystem.PopulateObject(call.user.ToString(), _userModel);
                _jsonSystem.PopulateObject(call.game_dynamic.ToString(), _gameDynamicModel);
                _userController.Show(_userModel);
                _quest.IsClaimed = true;
                Hide();
            }, reply => Hide());
        }
    }
}
