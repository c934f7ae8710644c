// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene (a build index; loaded when the host says so).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex)
        {
            this.buildIndex = buildIndex;
        }

        public int buildIndex { get; private set; }

        public bool isLoaded
        {
            get { return SceneManager._loaded.Contains(buildIndex); }
        }
    }
}
