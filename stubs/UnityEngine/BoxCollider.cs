// Stand-in for the Unity engine: BoxCollider (a box of that size around its object's position).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size
        {
            get { return size; }
        }
    }
}
