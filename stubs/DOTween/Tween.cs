// Stand-in for the DOTween asset: Tween (time, loops, ease and play state shared by tweeners and sequences).
namespace DG.Tweening
{
    /// <summary>
    /// A tween plays on its own from creation (DOTween steps it after each frame's Update) until
    /// paused, completed or killed. Loops restart from the start values captured when it first ran.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Slack for float frame times that add up to a hair under the duration.</summary>
        private const double END_TOLERANCE = 1e-6;

        internal object target;
        internal float duration;
        internal int loops = 1;
        internal Ease ease;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool isActive = true;

        private bool _started;
        private double _position;
        private int _completedLoops;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal bool IsComplete
        {
            get { return _started && _position >= FullDuration - END_TOLERANCE; }
        }

        /// <summary>Captures the start values; called when the tween first runs.</summary>
        internal abstract void Startup();

        /// <summary>Shows the state at this (already eased) time inside one loop.</summary>
        internal abstract void ApplyAt(float loopPosition);

        internal virtual bool HasDestroyedTarget()
        {
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        internal void Step(float deltaTime)
        {
            if (HasDestroyedTarget())
            {
                Kill();
                return;
            }
            if (!isPlaying)
            {
                return;
            }

            Goto(_position + deltaTime);
            if (IsComplete)
            {
                isPlaying = false;
                if (autoKill)
                {
                    Kill();
                }
            }
        }

        /// <summary>Moves to a time counted from the start of the first loop.</summary>
        internal void Goto(double position)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }

            int loop = 0;
            float loopPosition = duration;
            if (position < FullDuration - END_TOLERANCE && duration > 0)
            {
                loop = (int)(position / duration);
                loopPosition = (float)(position - loop * duration);
            }
            else if (loops > 0)
            {
                loop = loops - 1;
            }

            if (loop > _completedLoops)
            {
                // Finishes the loop that was playing before going back to the start.
                ApplyAt(duration);
            }
            _completedLoops = loop;
            _position = position;
            ApplyAt(duration > 0 ? duration * Evaluate(ease, loopPosition / duration) : 0);
        }

        internal void Restart()
        {
            _position = 0;
            _completedLoops = 0;
            if (_started)
            {
                ApplyAt(0);
            }
            isPlaying = true;
        }

        internal void Kill()
        {
            isActive = false;
            isPlaying = false;
            DOTween.Remove(this);
        }

        private static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2);
                default:
                    return t;
            }
        }
    }
}
