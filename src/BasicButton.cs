using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A button's look: its icon and its label. Screens switch a button between enabled and disabled by
    /// activating one of two buttons (an enabled one and a disabled one) and deactivating the other.
    /// </summary>
    public class BasicButton : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI label;
    }
}
