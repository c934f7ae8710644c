using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The kitchen of a farm: where the tap effects play, its animator, and the sign shown while
    /// the crop is full.
    /// </summary>
    public class CookingController : MonoBehaviour
    {
        public Transform fxTapFirePosition;
        public Transform fxTapPosition;
        public Animator animator;
        public GameObject alert;

        public void ShowAlert()
        {
            alert.SetActive(true);
        }

        public void HideAlert()
        {
            alert.SetActive(false);
        }
    }
}
