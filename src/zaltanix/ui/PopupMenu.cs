using Zenject;

namespace zaltanix.ui
{
    /// <summary>
    /// A menu on the popup stack of the MenuController while it is visible.
    /// </summary>
    public class PopupMenu : BasicMenu
    {
        [Inject] private MenuController _menuController;

        /// <summary>
        /// Puts the popup on top of the stack (again, when it is already open) and shows it.
        /// </summary>
        public override void Show()
        {
            _menuController.PushPopup(this);
            base.Show();
        }

        public override void HideNow()
        {
            _menuController.RemovePopup(this);
            base.HideNow();
        }

        public virtual void OnPopupBackgroundClick()
        {
            Hide();
        }

        public virtual void OnNativeBackButtonClick()
        {
            Hide();
        }
    }
}
