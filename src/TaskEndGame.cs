/*
 * Disables the injected game controller and then completes in the same call, without waiting for
 * anything.
 */
using zaltanix.idlechoco;
using zaltanix.taskmanager;
using zaltanix.kernel;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace zaltanix.idlechoco
{
    public class TaskEndGame : zaltanix.taskmanager.Task
    {
        [Inject] private GameController _gameController;

        protected override void DoStart()
        {
            _gameController.Disable();
            Complete();
	    }
	}
}
