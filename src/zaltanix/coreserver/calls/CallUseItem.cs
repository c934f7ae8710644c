using Newtonsoft.Json.Linq;

namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Uses one owned item (a booster): the server takes it from the items of its dynamic model
    /// and answers them.
    /// </summary>
    public class CallUseItem : CallBase
    {
        public string itemId;

        public JObject game_dynamic;

        protected override string Name
        {
            get { return "use_item"; }
        }
    }
}
