using TMPro;
using UnityEngine.Events;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A question with accept and cancel. Accept runs the accept callback and closes; cancel closes.
    /// The device back button does nothing unless SetCancelAsNativeBackButton made it cancel. The
    /// callback and the back button setting last until the popup closes.
    /// </summary>
    public class ConfirmationPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI descriptionLabel;
        public BasicButton acceptButton;
        public BasicButton cancelButton;

        private UnityAction _acceptCallback;
        private bool _isCancelNativeBackButton;

        public void SetDescriptionText(string text)
        {
            descriptionLabel.text = text;
        }

        public void SetAcceptButtonText(string text)
        {
            acceptButton.label.text = text;
        }

        public void SetCancelButtonText(string text)
        {
            cancelButton.label.text = text;
        }

        public void SetCancelAsNativeBackButton()
        {
            _isCancelNativeBackButton = true;
        }

        public void SetAcceptButtonCallback(UnityAction callback)
        {
            _acceptCallback = callback;
        }

        public void OnAcceptButtonClick()
        {
            if (_acceptCallback != null)
            {
                _acceptCallback();
            }
            Hide();
        }

        public void OnCancelButtonClick()
        {
            Hide();
        }

        public override void OnNativeBackButtonClick()
        {
            if (_isCancelNativeBackButton)
            {
                OnCancelButtonClick();
            }
        }

        public void OnOutAnimationStart()
        {
            _acceptCallback = null;
            _isCancelNativeBackButton = false;
        }
    }
}
