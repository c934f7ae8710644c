// Stand-in for the Unity engine: Time (moved only by FrameLoop).
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _realtime;

        /// <summary>
        /// Game seconds of the current frame (frame delta times timeScale).
        /// </summary>
        public static float deltaTime { get; internal set; }

        public static float time
        {
            get { return (float)_time; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)_realtime; }
        }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }
    }
}
