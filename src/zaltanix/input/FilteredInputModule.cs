using UnityEngine;

namespace zaltanix.input
{
    /// <summary>
    /// Filters UI clicks: while clickableObject is set, only that object (or a child of it) takes
    /// clicks; null lets every click through.
    /// </summary>
    public class FilteredInputModule : MonoBehaviour
    {
        public string clickableObject { get; set; }

        public bool CanClick(GameObject target)
        {
            if (clickableObject == null)
            {
                return true;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (t.name == clickableObject)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
