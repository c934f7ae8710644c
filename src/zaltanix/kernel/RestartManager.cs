using zaltanix.idlechoco;
using zaltanix.ui;
using Zenject;

namespace zaltanix.kernel
{
    /// <summary>
    /// Restarts the game in place: saves it, runs the kernel's end task, closes the ended game's
    /// menus and runs the startup again.
    /// </summary>
    public class RestartManager
    {
        [Inject] private Kernel _kernel;
        [Inject] private SaveSystem _saveSystem;
        [Inject] private MenuProvider _menuProvider;

        private bool _restarting;

        /// <summary>
        /// True from a Restart() until its startup has run again, so only what was pending across
        /// the restart is skipped.
        /// </summary>
        public bool didRestart
        {
            get { return _restarting && !_kernel.isCompleted; }
        }

        public void Restart()
        {
            _restarting = true;
            _saveSystem.Save();
            _kernel.End(() =>
            {
                foreach (BasicMenu menu in _menuProvider.menus)
                {
                    menu.HideNow();
                }
                _kernel.Run();
            });
        }
    }
}
