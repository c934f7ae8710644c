namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest template: goal_parameter[0] names the goal type, local_goal_values its targets;
    /// challenges also carry their challenge group and tier.
    /// </summary>
    public class QuestStaticModel
    {
        public string id;
        public string[] goal_parameter;
        public double[] local_goal_values;
        public int group_id;
        public int group_tier;
        /// <summary>
        /// The reward given when the quest is claimed: resource_amounts[i] of resource_ids[i].
        /// </summary>
        public string[] resource_ids;
        public int[] resource_amounts;
    }
}
