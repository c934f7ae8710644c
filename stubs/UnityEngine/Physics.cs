// Stand-in for the Unity engine: Physics.Raycast (screen x,y = world x,y; rays look along +z).
namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// Hits the collider of an active object on a layer in layerMask whose x/y box holds the ray's x/y, the one
        /// with the smallest z first (the first made on a tie).
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 center = collider.transform.position;
                Vector3 half = collider.Size / 2f;
                bool holds = ray.origin.x >= center.x - half.x && ray.origin.x <= center.x + half.x
                    && ray.origin.y >= center.y - half.y && ray.origin.y <= center.y + half.y;
                if (holds && center.z < nearest)
                {
                    nearest = center.z;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
