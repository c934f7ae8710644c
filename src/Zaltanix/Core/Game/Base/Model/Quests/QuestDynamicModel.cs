namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest's state as the server keeps it for the player.
    /// </summary>
    public class QuestDynamicModel
    {
        public bool completed;
        public bool claimed;
    }
}
