// Stand-in for the Unity engine: Collider (hit-tested by Physics.Raycast as a 1x1 box around its position).
namespace UnityEngine
{
    public class Collider : Component
    {
        internal virtual Vector3 Size
        {
            get { return Vector3.one; }
        }
    }
}
