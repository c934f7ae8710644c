using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>
    /// A screen or widget shown and hidden as a whole. The menu's own animation callbacks
    /// (OnInAnimationStart, OnInAnimation, OnInAnimationFinish, OnOutAnimationStart,
    /// OnOutAnimationFinish) are called by name; animations are instant here.
    /// </summary>
    public class BasicMenu : MonoBehaviour
    {
        public bool isVisible { get; private set; }

        public bool hasFocus { get; private set; }

        /// <summary>
        /// Activates the menu and runs its in-animation callbacks; nothing happens when it is already visible.
        /// </summary>
        public virtual void Show()
        {
            if (isVisible)
            {
                return;
            }
            isVisible = true;
            gameObject.SetActive(true);
            gameObject.SendMessage("OnInAnimationStart");
            gameObject.SendMessage("OnInAnimation");
            gameObject.SendMessage("OnInAnimationFinish");
        }

        public void Hide()
        {
            HideNow();
        }

        /// <summary>
        /// Runs the out-animation callbacks and deactivates the menu; nothing happens when it is hidden.
        /// </summary>
        public virtual void HideNow()
        {
            if (!isVisible)
            {
                return;
            }
            isVisible = false;
            gameObject.SendMessage("OnOutAnimationStart");
            gameObject.SendMessage("OnOutAnimationFinish");
            gameObject.SetActive(false);
        }

        public void GetFocus()
        {
            hasFocus = true;
        }

        public void LoseFocus()
        {
            hasFocus = false;
        }
    }
}
