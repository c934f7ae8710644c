// Stand-in for the Unity engine: UnityEngine.EventSystems.RaycastResult (a UI hit; none are ever made here).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
    }
}
