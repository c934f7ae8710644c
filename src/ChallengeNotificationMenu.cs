using System.Collections;
using TMPro;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A short notice over the main menu that a challenge tier is completed or that challenges are
    /// available; it hides itself after VISIBLE_TIME seconds.
    /// </summary>
    public class ChallengeNotificationMenu : IdleChocoBasicMenu
    {
        private const float VISIBLE_TIME = 3f;

        public TextMeshProUGUI messageLabel;

        private Coroutine _hideCoroutine;

        public void ShowAsCompleted(int tier)
        {
            ShowMessage(string.Format(Language.Get("UI_CHALLENGE_NOTIFICATION_COMPLETED", "UI"), tier));
        }

        public void ShowAsAvailable()
        {
            ShowMessage(Language.Get("UI_CHALLENGE_NOTIFICATION_AVAILABLE", "UI"));
        }

        private void ShowMessage(string message)
        {
            messageLabel.text = message;
            Show();
            if (_hideCoroutine != null)
            {
                StopCoroutine(_hideCoroutine);
            }
            _hideCoroutine = StartCoroutine(HideAfterVisibleTime());
        }

        private IEnumerator HideAfterVisibleTime()
        {
            yield return new WaitForSeconds(VISIBLE_TIME);
            _hideCoroutine = null;
            Hide();
        }
    }
}
