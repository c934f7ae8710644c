using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The game's screens; they open other menus through the menu provider.
    /// </summary>
    public class IdleChocoBasicMenu : BasicMenu
    {
        [Inject] protected MenuProvider _menuProvider;
    }
}
