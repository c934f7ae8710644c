using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.corebase.user
{
    /// <summary>
    /// The local user as the server knows it, plus flags of the current session.
    /// </summary>
    public class UserModel
    {
        public string id_user;
        public string nick;
        /// <summary>
        /// Unix seconds of the user's last save on the server; 0 when never saved there.
        /// </summary>
        public int data_saved_time;
        /// <summary>
        /// Amounts of the user's resources by id, e.g. "gems", "ancient_seeds".
        /// </summary>
        public Dictionary<string, int> resources = new Dictionary<string, int>();

        public bool isOffline;
        public bool isTutorialRunning;
        public bool wasMainTutorialShownThisSession;
        public bool wasSaleShownThisSession;

        [JsonIgnore]
        public string Id
        {
            get { return id_user; }
        }
    }
}
