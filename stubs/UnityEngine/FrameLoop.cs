// Stand-in for the Unity engine's player loop: the host runs frames, moves the clock, pauses and resets the engine.
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameLoop
    {
        /// <summary>
        /// Raised at the end of each frame with Time.deltaTime, after Update and coroutines (DOTween advances here).
        /// </summary>
        public static event Action<float> afterUpdate;

        /// <summary>
        /// Raised by Reset() once every object is gone, so static singletons can clear themselves.
        /// </summary>
        public static event Action onReset;

        /// <summary>
        /// One frame: moves Time, runs pending Awake/OnEnable and Start, Update of active enabled behaviours,
        /// coroutines, afterUpdate, then the destructions asked for.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time._time += Time.deltaTime;
            Time._realtime += deltaTime;
            Lifecycle.AwakeAdded();
            Lifecycle.RunStarts();
            Lifecycle.RunUpdates();
            Coroutine.RunAll();
            if (afterUpdate != null)
            {
                afterUpdate(Time.deltaTime);
            }
            Lifecycle.RunDestroys();
        }

        /// <summary>
        /// Moves Time.time and Time.realtimeSinceStartup without running a frame.
        /// </summary>
        public static void AdvanceClock(float seconds)
        {
            Time._time += seconds;
            Time._realtime += seconds;
        }

        /// <summary>
        /// Sends OnApplicationPause(paused) by name to every live behaviour of the scene.
        /// </summary>
        public static void SetPaused(bool paused)
        {
            foreach (GameObject go in GameObject._scene.ToArray())
            {
                go.SendMessage("OnApplicationPause", paused);
            }
        }

        /// <summary>
        /// Destroys every object, stops every coroutine, resets Time, loaded scenes and the engine's statics, then raises onReset.
        /// </summary>
        public static void Reset()
        {
            Lifecycle.Clear();
            Time._time = 0;
            Time._realtime = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Application.isQuitRequested = false;
            SceneManager.Clear();
            EventSystem.current = null;
            if (onReset != null)
            {
                onReset();
            }
        }
    }
}
