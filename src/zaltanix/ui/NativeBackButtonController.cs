using Zaltanix.Messaging;
using zaltanix.ui.events;

namespace zaltanix.ui
{
    /// <summary>
    /// The device back button: closes the top popup, or asks to quit when none is open. The start
    /// hands it the message bus and the menu controller once with Init.
    /// </summary>
    public static class NativeBackButtonController
    {
        private static IMessageBus _messageBus;
        private static MenuController _menuController;

        public static void Init(IMessageBus messageBus, MenuController menuController)
        {
            _messageBus = messageBus;
            _menuController = menuController;
        }

        public static void ShowQuitAlert()
        {
            _messageBus.Notify(new EventShowQuitDialog());
        }

        public static void OnBackButton()
        {
            PopupMenu topPopup = (PopupMenu)_menuController.PeekTopPopup();
            if (topPopup != null)
            {
                topPopup.OnNativeBackButtonClick();
            }
            else
            {
                ShowQuitAlert();
            }
        }
    }
}
