using TMPro;
using UnityEngine.UI;

namespace zaltanix.idlechoco
{
	
	///<summary>Custom class for TutorialGoalMenu
	///</summary>
    public class TutorialGoalMenu : IdleChocoBasicMenu
    {
        public TextMeshProUGUI titleLabel;
        public Slider slider;

        /// <summary>
        /// Notified that popup is starting
        /// This is called when the popup starts
        /// </summary>
        public void OnInAnimationStart()
        {
        }

        /// <summary>
        /// Passed straight to the slider, which clamps it to its own min and max.
        /// </summary>
        public void SetFillAmount( float fillAmount )
        {
            slider.value = fillAmount;
        }

        public void SetTitle( string text )
        {
            titleLabel.text = text;
        }
    } // class TutorialGoalMenu

} // namespace zaltanix.idlechoco
