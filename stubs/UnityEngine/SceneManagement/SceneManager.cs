// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (no scene files; the host marks scenes loaded).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<int> _loaded = new List<int>();

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(buildIndex);
        }

        /// <summary>
        /// Host call: the scene of that build index counts as loaded from now on (until FrameLoop.Reset).
        /// </summary>
        public static void MarkLoaded(int buildIndex)
        {
            if (!_loaded.Contains(buildIndex))
            {
                _loaded.Add(buildIndex);
            }
        }

        /// <summary>
        /// All objects live in one scene here, so this only says whether the scene can be made active (is loaded).
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            return scene.isLoaded;
        }

        internal static void Clear()
        {
            _loaded.Clear();
        }
    }
}
