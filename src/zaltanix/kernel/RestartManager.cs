using Zenject;

namespace zaltanix.kernel
{
    /// <summary>
    /// Restarts the game in place: the kernel's end task, then its startup again.
    /// </summary>
    public class RestartManager
    {
        [Inject] private Kernel _kernel;

        /// <summary>
        /// True from the first Restart() on.
        /// </summary>
        public bool didRestart { get; private set; }

        public void Restart()
        {
            didRestart = true;
            _kernel.End(_kernel.Run);
        }
    }
}
