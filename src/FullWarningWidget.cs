using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A "full" warning of one farm (typeIndex: the farm's type index) whose press calls its callback.
    /// </summary>
    public class FullWarningWidget : MonoBehaviour
    {
        public delegate void OnFullWarningWidgetClick(FullWarningWidget widget);

        public int typeIndex;

        private OnFullWarningWidgetClick _clickCallback;

        public void SetClickCallback(OnFullWarningWidgetClick clickCallback)
        {
            _clickCallback = clickCallback;
        }

        public void ForceHide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The button press (inspector wiring): calls the callback with this widget.
        /// </summary>
        public void OnClick()
        {
            if (_clickCallback != null)
            {
                _clickCallback(this);
            }
        }
    }
}
