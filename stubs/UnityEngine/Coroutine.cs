// Stand-in for the Unity engine: Coroutine (a running IEnumerator of a MonoBehaviour, advanced by FrameLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> _running = new List<Coroutine>();

        internal readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private double _resumeAt;
        private Coroutine _waitFor;
        private int _steppedFrame;
        private bool _finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _finished = true;
            _running.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (c._owner == (object)owner)
                {
                    c.Stop();
                }
            }
        }

        /// <summary>
        /// Resumes each coroutine whose wait is over (those stepped already this frame wait for the next one).
        /// </summary>
        internal static void RunAll()
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (c._finished || c._steppedFrame == Time.frameCount || Time._time < c._resumeAt)
                {
                    continue;
                }
                if (c._waitFor != null && !c._waitFor._finished)
                {
                    continue;
                }
                c.Step();
            }
        }

        /// <summary>
        /// Runs the routine until it yields: null or anything else waits a frame, WaitForSeconds waits game time, an
        /// IEnumerator runs nested (the outer one goes on when it ends), a Coroutine is waited for.
        /// </summary>
        internal void Step()
        {
            _steppedFrame = Time.frameCount;
            _waitFor = null;
            while (!_finished)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (_finished)
                {
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Stop();
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    _stack.Push((IEnumerator)yielded);
                    continue;
                }
                if (yielded is WaitForSeconds)
                {
                    _resumeAt = Time._time + ((WaitForSeconds)yielded)._seconds;
                }
                _waitFor = yielded as Coroutine;
                return;
            }
        }
    }
}
