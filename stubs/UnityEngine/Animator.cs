// Stand-in for the Unity engine: Animator (no animation; keeps what was set so the host can read it back).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        /// <summary>
        /// The state last started with Play (null after Rebind or before any).
        /// </summary>
        public string currentState { get; private set; }

        /// <summary>
        /// Seconds advanced in the current state by Update (deltaTime times speed).
        /// </summary>
        public float stateTime { get; private set; }

        public string lastTrigger { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
            stateTime = 0f;
        }

        public void Rebind()
        {
            currentState = null;
            stateTime = 0f;
            lastTrigger = null;
            _bools.Clear();
        }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public void Update(float deltaTime)
        {
            stateTime += deltaTime * speed;
        }
    }
}
