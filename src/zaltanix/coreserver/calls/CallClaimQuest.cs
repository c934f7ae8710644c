using Newtonsoft.Json.Linq;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Claims a completed quest: the server gives the quest's reward, marks it claimed and answers
    /// the user and the quests of its dynamic model.
    /// </summary>
    public class CallClaimQuest : CallBase
    {
        public string questId;

        public JObject user;
        public JObject game_dynamic;

        protected override string Name
        {
            get { return "claim_quest"; }
        }
    }
}
