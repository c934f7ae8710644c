// Stand-in for the Unity engine: Camera (screen x,y = world x,y).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// A ray at (x, y) of the screen point, from the camera's z, looking along +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, pos.y, transform.position.z), Vector3.forward);
        }
    }
}
