/*
 * Sale entry view whose setters write straight into the icon and labels, with Show and Hide
 * toggling the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace zaltanix.idlechoco
{
    public class SaleWidget : MonoBehaviour
    {
        /// <summary>
        /// Serialized references; the setters use them without null checks, so each must be
        /// assigned before use.
        /// </summary>
        public Image icon;
        public TextMeshProUGUI rarityLabel;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionLabel;
    
        public void SetIcon(Sprite newIcon)
        {
            icon.sprite = newIcon;
        }
    
        public void SetRarity(string rarity)
        {
            rarityLabel.text = rarity;
        }
    
        public void SetName(string name)
        {
            nameLabel.text = name;
        }
    
        public void SetDescription(string description)
        {
            descriptionLabel.text = description;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
