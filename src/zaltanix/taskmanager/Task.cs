using System;
using UnityEngine;

namespace zaltanix.taskmanager
{
    /// <summary>
    /// One step of the kernel's startup or ending. DoStart begins the work; the task is done when it
    /// calls Complete(), at once or frames later.
    /// </summary>
    public abstract class Task : MonoBehaviour
    {
        private Action<Task> _onCompleted;

        public bool isCompleted { get; private set; }

        /// <summary>
        /// Starts the task; onCompleted is called once, when the task calls Complete().
        /// </summary>
        public void Run(Action<Task> onCompleted)
        {
            isCompleted = false;
            _onCompleted = onCompleted;
            DoStart();
        }

        protected abstract void DoStart();

        protected void Complete()
        {
            if (isCompleted)
            {
                return;
            }
            isCompleted = true;
            Action<Task> onCompleted = _onCompleted;
            _onCompleted = null;
            if (onCompleted != null)
            {
                onCompleted(this);
            }
        }
    }
}
