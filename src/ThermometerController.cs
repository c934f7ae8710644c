using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The kitchen's thermometer: how hot the farmers work (the fill, 0 to 1) in a colour.
    /// </summary>
    public class ThermometerController : MonoBehaviour
    {
        public GameObject body;
        public Transform fill;

        public Color color { get; private set; }

        public void Show()
        {
            body.SetActive(true);
        }

        public void Hide()
        {
            body.SetActive(false);
        }

        /// <summary>
        /// Hides at once; nothing animates here, so it is the same as Hide.
        /// </summary>
        public void ForceHide()
        {
            Hide();
        }

        public void SetFillAmount(float amount)
        {
            fill.localScale = new Vector3(1f, amount, 1f);
        }

        public void SetColorMaterial(Color newColor)
        {
            color = newColor;
        }
    }
}
