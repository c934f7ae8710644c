using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// An info panel; without animations Hide and HideNow both hide it at once.
    /// </summary>
    public class InfoWidget : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            HideNow();
        }

        public void HideNow()
        {
            gameObject.SetActive(false);
        }
    }
}
