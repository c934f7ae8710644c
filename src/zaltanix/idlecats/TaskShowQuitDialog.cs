/*
 * Startup task that subscribes to the quit-dialog event on the message bus and then completes
 * immediately, so the subscription outlives the task. Each such event opens a confirmation popup
 * whose accept button quits the application.
 */
using Zaltanix.Messaging;
using zaltanix.idlechoco;
using zaltanix.taskmanager;
using zaltanix.ui;
using zaltanix.ui.events;
using Zenject;

namespace zaltanix.idlecats
{
    public class TaskShowQuitDialog : Task
    {
        [Inject] private IMessageBus _messageBus;
        [Inject] protected MenuProvider _menuProvider;

        protected override void DoStart()
        {
            // Every event published after this point calls ShowDialog, not only the first one.
            _messageBus.Subscribe<EventShowQuitDialog>((ev) =>
            {
                ShowDialog();
            });

            Complete();
        }

        private void ShowDialog()
        {
            ConfirmationPopup confirmationPopup = _menuProvider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
            // All three texts come from the UI localization table.
            confirmationPopup.SetDescriptionText(Language.Get("UI_QUIT_GAME", "UI"));
            confirmationPopup.SetAcceptButtonText(Language.Get("UI_ACCEPT_BUTTON", "UI"));
            confirmationPopup.SetCancelButtonText(Language.Get("UI_CANCEL_BUTTON", "UI"));
            confirmationPopup.SetCancelAsNativeBackButton();
            confirmationPopup.SetAcceptButtonCallback(() =>
            {
                UnityEngine.Application.Quit();
            });

            confirmationPopup.Show();
        }
    }
}
