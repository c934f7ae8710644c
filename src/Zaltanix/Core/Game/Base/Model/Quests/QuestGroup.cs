using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    public class QuestGroup
    {
        public QuestGroupStaticModel Data { get; private set; }

        /// <summary>
        /// The group's quests by quest id.
        /// </summary>
        public Dictionary<string, Quest> Quests { get; private set; }

        /// <summary>
        /// How many quests of the group are still open: not both completed and claimed.
        /// </summary>
        public int ActiveQuests
        {
            get
            {
                int count = 0;
                foreach (Quest quest in Quests.Values)
                {
                    if (!(quest.IsCompleted && quest.IsClaimed))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public QuestGroup(QuestGroupStaticModel data, Dictionary<string, Quest> quests)
        {
            Data = data;
            Quests = quests;
        }
    }
}
