using UnityEngine;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.tutorial
{
    /// <summary>
    /// One tutorial: its saved progress (under progressId) and whether it is running. While it runs
    /// the player's UserModel.isTutorialRunning is true. Its steps are PlayMaker actions run on this
    /// object.
    /// </summary>
    public abstract class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Progress of a finished tutorial.
        /// </summary>
        public const int FINISHED_PROGRESS = 100000;

        public string progressId;

        [Inject(Id = "localplayer")] private UserModel _userModel;

        public bool isRunning { get; private set; }

        public abstract int GetProgress();

        public abstract bool SetProgress(int progressLevel);

        public bool CanBeEnabled()
        {
            return !isRunning && GetProgress() != FINISHED_PROGRESS;
        }

        /// <summary>
        /// Starts the tutorial. The flag is the callers' (Enable() / Enable(false)); it changes nothing here.
        /// </summary>
        public void Enable(bool flag = true)
        {
            isRunning = true;
            _userModel.isTutorialRunning = true;
        }

        /// <summary>
        /// A running tutorial is over, finished, once its PlayMaker steps on this object have all run
        /// (the FSM graphs that would queue them are scene content: without one it ends at once).
        /// </summary>
        private void Update()
        {
            PlayMakerFSM fsm = GetComponent<PlayMakerFSM>();
            if (isRunning && (fsm == null || fsm.isIdle))
            {
                SetProgress(FINISHED_PROGRESS);
                Disable();
            }
        }

        /// <summary>
        /// Ends the tutorial.
        /// </summary>
        public void Disable()
        {
            isRunning = false;
            _userModel.isTutorialRunning = false;
        }
    }
}
