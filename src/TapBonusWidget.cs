/*
 * Tap-bonus panel that tracks its visibility in isShown, so Show and Hide do nothing when already
 * in that state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace zaltanix.idlechoco
{
    public class TapBonusWidget : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI tapBonusLabel;
        public Slider resistanceBar;
        public Image fillBar;
        public bool isShown { get; private set; }
        
        public void Show() 
        { 
            if (isShown)    return;
            
            isShown = true;
            gameObject.SetActive(true);
        }

        public void Hide() 
        { 
            if (!isShown)   return;
            
            ForceHide();
        }

        /// <summary>
        /// Skips the isShown check, resetting the flag and deactivating the object even if they
        /// were out of step.
        /// </summary>
        public void ForceHide()
        {
            isShown = false;
            gameObject.SetActive(false);
        }
    }
}
