using TMPro;
using UnityEngine.Events;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A message with a title and an accept button that runs the accept callback, if any, and closes.
    /// The callback lasts until the popup closes.
    /// </summary>
    public class LabelPopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI titleLabel;
        public TextMeshProUGUI descriptionLabel;

        private UnityAction _acceptCallback;

        public void SetTitleText(string text)
        {
            titleLabel.text = text;
        }

        public void SetDescriptionText(string text)
        {
            descriptionLabel.text = text;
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

        public virtual void OnOutAnimationStart()
        {
            _acceptCallback = null;
        }
    }
}
