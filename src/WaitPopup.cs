/*
 * Modal spinner popup with a description text; it ignores background taps and sends the back
 * button to the quit alert.
 */
using zaltanix.ui;
using TMPro;
using UnityEngine;

namespace zaltanix.idlechoco
{

    public class WaitPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI descriptionLabel;
        public RectTransform loadingIconTransform;

        public const float LOADING_ROTATION_SPEED = 100;

        public void SetDescriptionText( string text )
        {
            descriptionLabel.text = text;
        }

        void Update()
        {
            // Turns about the z axis at 100 degrees per second, scaled by frame time so the speed
            // does not depend on frame rate.
            loadingIconTransform.Rotate( Vector3.forward * LOADING_ROTATION_SPEED * Time.deltaTime );
        }

        private void OnDisable()
        {
            HideNow();
        }
        
        public override void OnPopupBackgroundClick()
        {
        }
	    
	    public override void OnNativeBackButtonClick()
	    {
		    NativeBackButtonController.ShowQuitAlert();
	    }
    }

} // namespace zaltanix.idlechoco
