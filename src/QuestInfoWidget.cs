using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A short quest message with an icon over the main menu.
    /// </summary>
    public class QuestInfoWidget : MonoBehaviour
    {
        public TextMeshProUGUI infoLabel;
        public Image icon;

        public void ShowInfo(string text, Sprite infoIcon)
        {
            infoLabel.text = text;
            icon.sprite = infoIcon;
            gameObject.SetActive(true);
        }

        public void HideNow()
        {
            gameObject.SetActive(false);
        }
    }
}
