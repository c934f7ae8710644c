using Newtonsoft.Json.Linq;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Logs in as id_user; answers the user's models and the server time.
    /// </summary>
    public class CallLogin : CallBase
    {
        public JObject user;
        public JObject game_static;
        public JObject game_dynamic;
        public int time;

        protected override string Name
        {
            get { return "login"; }
        }
    }
}
