// Stand-in for the Unity engine: Screen (only the sleep timeout is kept).
namespace UnityEngine
{
    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
