using zaltanix.ui;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The game's popups.
    /// </summary>
    public class IdleChocoBasicPopup : PopupMenu
    {
    }
}
