using System;
using TMPro;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Asks for an app review. Accept runs OnAccept and closes; cancel closes.
    /// </summary>
    public class RatePopup : IdleChocoBasicPopup
    {
        public TextMeshProUGUI descriptionLabel;

        public Action OnAccept { get; set; }

        public void SetDescriptionText(string text)
        {
            descriptionLabel.text = text;
        }

        public void OnAcceptButtonClick()
        {
            if (OnAccept != null)
            {
                OnAccept();
            }
            Hide();
        }

        public void OnCancelButtonClick()
        {
            Hide();
        }
    }
}
