// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem (no UI raycasting; UI clicks come from the host).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// The last EventSystem enabled (null when it is disabled).
        /// </summary>
        public static EventSystem current { get; set; }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        /// <summary>
        /// Clears raycastResults: no UI element is ever under a pointer here.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
