using System.Collections.Generic;

namespace zaltanix.ui
{
    /// <summary>
    /// The stack of open popups, last opened on top.
    /// </summary>
    public class MenuController
    {
        private readonly List<PopupMenu> _popups = new List<PopupMenu>();

        /// <summary>
        /// The popup on top, or null when none is open.
        /// </summary>
        public BasicMenu PeekTopPopup()
        {
            return _popups.Count > 0 ? _popups[_popups.Count - 1] : null;
        }

        public void PushPopup(PopupMenu popup)
        {
            _popups.Remove(popup);
            _popups.Add(popup);
        }

        public void RemovePopup(PopupMenu popup)
        {
            _popups.Remove(popup);
        }
    }
}
