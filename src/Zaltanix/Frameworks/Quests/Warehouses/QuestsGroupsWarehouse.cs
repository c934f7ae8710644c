using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.idlechoco;
using zaltanix.json;
using Zenject;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    /// <summary>
    /// The quest groups of the static data, each with its quests and their state as the server
    /// keeps it; a group lists (Data.quests) only its quests not yet claimed. They are built on the
    /// first Find, once the models have been loaded, and then kept, so quest state lasts.
    /// </summary>
    public class QuestsGroupsWarehouse
    {
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;
        [Inject] private CallFactory _callFactory;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private UserController _userController;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        private Dictionary<string, QuestGroup> _groups;

        /// <summary>
        /// The group with that id, or null.
        /// </summary>
        public QuestGroup Find(string groupId)
        {
            if (_groups == null)
            {
                Build();
            }

            QuestGroup group;
            _groups.TryGetValue(groupId, out group);
            return group;
        }

        /// <summary>
        /// Claims the quest's reward from the server, takes the user and quest states it answers
        /// and then calls onClaimed; onFailed when the server refuses.
        /// </summary>
        public void Claim(Quest quest, Action onClaimed, Action onFailed)
        {
            CallClaimQuest call = _callFactory.Create<CallClaimQuest>();
            call.questId = quest.Id;
            call.Call(reply =>
            {
                _jsonSystem.PopulateObject(call.user.ToString(), _userModel);
                _jsonSystem.PopulateObject(call.game_dynamic.ToString(), _gameDynamicModel);
                _userController.Show(_userModel);
                Refresh();
                onClaimed();
            }, reply => onFailed());
        }

        private void Build()
        {
            var templates = new Dictionary<string, QuestStaticModel>();
            foreach (QuestStaticModel template in _gameStaticModel.quests)
            {
                templates[template.id] = template;
            }

            _groups = new Dictionary<string, QuestGroup>();
            foreach (QuestGroupStaticModel groupData in _gameStaticModel.quest_groups)
            {
                var quests = new Dictionary<string, Quest>();
                // A group may list no quests (callers check Data.quests for null).
                if (groupData.quests != null)
                {
                    foreach (string questId in groupData.quests)
                    {
                        quests[questId] = new Quest(templates[questId]);
                    }
                }
                _groups[groupData.id] = new QuestGroup(new QuestGroupStaticModel { id = groupData.id, quests = groupData.quests }, quests);
            }
            Refresh();
        }

        /// <summary>
        /// Takes each quest's state from the dynamic model and drops claimed quests from their group's list.
        /// </summary>
        private void Refresh()
        {
            foreach (QuestGroup group in _groups.Values)
            {
                foreach (Quest quest in group.Quests.Values)
                {
                    QuestDynamicModel state;
                    if (_gameDynamicModel.quests.TryGetValue(quest.Id, out state))
                    {
                        quest.IsCompleted = state.completed;
                        quest.IsClaimed = state.claimed;
                    }
                }
                if (group.Data.quests != null)
                {
                    group.Data.quests = Array.FindAll(group.Data.quests, id => !group.Quests[id].IsClaimed);
                }
            }
        }
    }
}
