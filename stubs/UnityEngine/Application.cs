// Stand-in for the Unity engine: Application (paths, quit and URL requests the host sees).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>
        /// The folder for saves; the host sets it. PlayerPrefs re-reads its file when it changes.
        /// </summary>
        public static string persistentDataPath
        {
            get { return _persistentDataPath; }
            set
            {
                _persistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>
        /// The folder holding Resources (so dataPath + "/Resources" is Resources.root).
        /// </summary>
        public static string dataPath
        {
            get { return Path.GetDirectoryName(Resources.root.TrimEnd('/', '\\')); }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The game's target platform (Google Play).
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// The host may set the version the game reports.
        /// </summary>
        public static string version { get; set; } = "1.0";

        /// <summary>
        /// Set by Quit(); the host stops when it sees it.
        /// </summary>
        public static bool isQuitRequested { get; internal set; }

        public static void Quit()
        {
            foreach (GameObject go in GameObject._scene.ToArray())
            {
                go.SendMessage("OnApplicationQuit");
            }
            isQuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }
}
