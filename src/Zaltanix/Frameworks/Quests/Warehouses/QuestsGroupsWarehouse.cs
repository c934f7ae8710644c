using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.idlechoco;
using Zenject;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    /// <summary>
    /// The quest groups of the static data, each with its quests and their state as the server
    /// keeps it. They are built on the first Find, once the models have been loaded, and then kept,
    /// so quest state lasts.
    /// </summary>
    public class QuestsGroupsWarehouse
    {
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private GameDynamicModel _gameDynamicModel;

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
                        Quest quest = new Quest(templates[questId]);
                        QuestDynamicModel state;
                        if (_gameDynamicModel.quests.TryGetValue(questId, out state))
                        {
                            quest.IsCompleted = state.completed;
                            quest.IsClaimed = state.claimed;
                        }
                        quests[questId] = quest;
                    }
                }
                _groups[groupData.id] = new QuestGroup(groupData, quests);
            }
        }
    }
}
