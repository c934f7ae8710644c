using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The main menu's bird gift notice.
    /// </summary>
    public class BirdGiftWidget : MonoBehaviour
    {
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
