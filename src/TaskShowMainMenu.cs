using zaltanix.taskmanager;
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Shows the main menu once the game controller is enabled; the popups of the later startup
    /// tasks open over it.
    /// </summary>
    public class TaskShowMainMenu : Task
    {
        [Inject] private MenuProvider _menuProvider;

        protected override void DoStart()
        {
            _menuProvider.GetMenuNow<MainMenu>("MainMenu").Show();
            Complete();
        }
    }
}
