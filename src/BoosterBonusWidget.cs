using TMPro;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Time left of one running booster. isShown guards Show and Hide; ForceHide hides whatever the state.
    /// </summary>
    public class BoosterBonusWidget : MonoBehaviour
    {
        public TextMeshProUGUI timeLeftLabel;

        public bool isShown { get; private set; }

        public void Show()
        {
            if (isShown)
            {
                return;
            }

            isShown = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!isShown)
            {
                return;
            }

            ForceHide();
        }

        public void ForceHide()
        {
            isShown = false;
            gameObject.SetActive(false);
        }
    }
}
