using Newtonsoft.Json.Linq;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Claims a paid in-app: the server gives what the in-app lists and answers the user, and the
    /// premium researches and items of its dynamic model.
    /// </summary>
    public class CallClaimInapp : CallBase
    {
        public string inApp;

        public JObject user;
        public JObject game_dynamic;

        protected override string Name
        {
            get { return "claim_inapp"; }
        }
    }
}
