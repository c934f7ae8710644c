using zaltanix.corebase.user;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Starts the main tutorial while it is not finished (the later startup popups are skipped in
    /// that session) and shows the main menu once the game controller is enabled; the popups of the
    /// later startup tasks open over it.
    /// </summary>
    public class TaskShowMainMenu : Task
    {
        [Inject] private MenuProvider _menuProvider;
        [Inject] private GameController _gameController;
        [Inject(Id = "localplayer")] private UserModel _userModel;

        protected override void DoStart()
        {
            if (_gameController.mainTutorial.CanBeEnabled())
            {
                _gameController.mainTutorial.Enable();
                _userModel.wasMainTutorialShownThisSession = true;
            }
            _menuProvider.GetMenuNow<MainMenu>("MainMenu").Show();
            Complete();
        }
    }
}
