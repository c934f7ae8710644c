using UnityEngine;

namespace zaltanix.corebase
{
    public class GameSettings
    {
        /// <summary>
        /// The version of the running application.
        /// </summary>
        public string APP_VERSION
        {
            get { return Application.version; }
        }
    }
}
