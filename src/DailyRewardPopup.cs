using TMPro;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Quests.Warehouses;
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
            _questsGroupsWarehouse.Claim(_quest, Hide, Hide);
        }
    }
}
