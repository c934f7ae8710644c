namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A named group of quests (e.g. "DEFAULT_QUEST", "CHALLENGES", "DAILY_QUEST") with its quest
    /// ids in order.
    /// </summary>
    public class QuestGroupStaticModel
    {
        public string id;
        public string[] quests;
    }
}
