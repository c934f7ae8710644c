/*
 * Startup task that shows the daily reward popup when the first daily quest is completed but not
 * yet claimed, and completes once the popup closes. Nothing is shown while a tutorial runs, after
 * the main tutorial was shown this session, or when offline. In those cases, and when the quest
 * group or quest is missing, the task completes at once.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.Quests.Warehouses;
using zaltanix.taskmanager;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskShowDailyRewardPopup : Task
    {
        [Inject(Id = "localplayer")] private UserModel _userModel;

        [Inject] private MenuProvider _menuProvider;
        
        [Inject] private QuestsGroupsWarehouse _questsGroupsWarehouse;

        protected override void DoStart()
        {
            if (!_userModel.isTutorialRunning && !_userModel.wasMainTutorialShownThisSession && !_userModel.isOffline)
            {
                QuestGroup dailyQuests = _questsGroupsWarehouse.Find("DAILY_QUEST");

                if (dailyQuests != null && dailyQuests.Data.quests != null && dailyQuests.Data.quests.Length > 0)
                {
                    string questId = dailyQuests.Data.quests[0];
                    Quest dailyMissionQuest = dailyQuests.Quests[questId];

                    if (dailyMissionQuest != null
                        && dailyMissionQuest.IsCompleted
                        && !dailyMissionQuest.IsClaimed)
                    {
                        // Returning here leaves completion to the coroutine; the Complete call at
                        // the end of DoStart runs only when no popup is shown.
                        StartCoroutine("ShowDailyRewardAndWait");
                        return;
                    }
                }
            }

            Complete();
        }

        private IEnumerator ShowDailyRewardAndWait()
        {
            BasicMenu dailyRewardPopup = _menuProvider.GetMenuNow<DailyRewardPopup>("DailyRewardPopup");
            dailyRewardPopup.Show();

            // Checks once per frame until the player closes the popup.
            while (dailyRewardPopup.isVisible)
            {
                yield return null;
            }

            Complete();
        }
    }
}
