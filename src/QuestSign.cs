using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The quest sign on the map: it shows whether the current quest is done.
    /// </summary>
    public class QuestSign : MonoBehaviour
    {
        public GameObject completedSign;
        public GameObject pendingSign;

        public void SetQuestAsCompleted()
        {
            completedSign.SetActive(true);
            pendingSign.SetActive(false);
        }

        public void SetQuestAsPending()
        {
            completedSign.SetActive(false);
            pendingSign.SetActive(true);
        }
    }
}
