using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Sits on a map object's collider and tells SelectSystem what a tap on it means: its type,
    /// the farm (type index) it belongs to and, for the belt, the crop it feeds.
    /// </summary>
    public class SelectController : MonoBehaviour
    {
        public enum eType
        {
            NONE,
            INVALID,
            CONVEYOR_BELT,
            LABORATORY,
            SILO,
            SHIPPING_DEPOT,
            KITCHEN,
            BIRD,
            PRODUCTION,
            QUEST,
            PRESTIGE
        }

        public eType type;
        public int farmTypeIndex;
        public int elementIndex;
    }
}
