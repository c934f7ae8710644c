namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// One quest of the player, made from its template.
    /// </summary>
    public class Quest
    {
        public QuestStaticModel Template { get; private set; }

        public bool IsCompleted { get; set; }

        public bool IsClaimed { get; set; }

        public string Id
        {
            get { return Template.id; }
        }

        public Quest(QuestStaticModel template)
        {
            Template = template;
        }
    }
}
