// Stand-in for the Unity engine: RuntimePlatform (only the game's platform, with Unity's value).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }
}
