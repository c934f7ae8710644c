using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A utilisation bar: the fill (1 = full) and the same value in percent.
    /// </summary>
    public class CapacityBar : MonoBehaviour
    {
        public Slider bar;
        public TextMeshProUGUI valueLabel;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetValue(float value)
        {
            bar.value = value;
            valueLabel.text = (value * 100f).ToString("0") + "%";
        }
    }
}
