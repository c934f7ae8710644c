using System;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.taskmanager;

namespace zaltanix.kernel
{
    /// <summary>
    /// Runs the startup tasks one after another, each to its Complete(), on its first frame (and
    /// again on Run()). A task that never completes leaves the rest waiting. End() runs the end task.
    /// The composition root fills startupTasks and endTask.
    /// </summary>
    public class Kernel : MonoBehaviour
    {
        public readonly List<Task> startupTasks = new List<Task>();
        [NonSerialized] public Task endTask;

        private int _completedCount;
        private int _runId;

        public bool isCompleted { get; private set; }

        private void Start()
        {
            Run();
        }

        /// <summary>
        /// Runs the startup tasks from the first one; a run still under way is dropped.
        /// </summary>
        public void Run()
        {
            _runId++;
            _completedCount = 0;
            isCompleted = false;
            RunNext(_runId);
        }

        private void RunNext(int runId)
        {
            if (_completedCount == startupTasks.Count)
            {
                isCompleted = true;
                return;
            }
            startupTasks[_completedCount].Run(task =>
            {
                if (runId != _runId)
                {
                    return;
                }
                _completedCount++;
                RunNext(runId);
            });
        }

        /// <summary>
        /// Stops a startup still under way and runs the end task; onEnded is called when it completes.
        /// </summary>
        public void End(Action onEnded)
        {
            _runId++;
            isCompleted = false;
            foreach (Task task in startupTasks)
            {
                if (!task.isCompleted)
                {
                    task.StopAllCoroutines();
                }
            }
            endTask.Run(task =>
            {
                if (onEnded != null)
                {
                    onEnded();
                }
            });
        }

        private void OnApplicationQuit()
        {
            End(null);
        }
    }
}
