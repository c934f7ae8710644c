using Zenject;

namespace zaltanix.kernel
{
    /// <summary>
    /// Restarts the game in place: the kernel's end task, then its startup again.
    /// </summary>
    public class RestartManager
    {
        [Inject] private Kernel _kernel;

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
            _kernel.End(_kernel.Run);
        }
    }
}
