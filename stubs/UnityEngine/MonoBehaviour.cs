// Stand-in for the Unity engine: MonoBehaviour (script component; messages called by name, coroutines).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _started;
        internal bool _startQueued;

        /// <summary>
        /// Runs the routine up to its first yield now, then on each frame; it stops when the object is deactivated or
        /// destroyed. Returns null (with an error) on an inactive object, as Unity does.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Start(routine);
        }

        /// <summary>
        /// Starts the IEnumerator method of that name (any visibility).
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Lifecycle.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
                return null;
            }
            return Start((IEnumerator)method.Invoke(this, null));
        }

        private Coroutine Start(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Coroutine._running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this);
        }
    }
}
