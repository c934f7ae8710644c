// Stand-in for the DOTween asset: Sequence (tweens and intervals played one after another).
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _children = new List<Tween>();
        private readonly List<float> _childStarts = new List<float>();
        private float _lastPosition;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        /// <summary>Takes the tween out of DOTween's own playing list and puts it at the end.</summary>
        internal void Add(Tween tween)
        {
            DOTween.Remove(tween);
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            _children.Add(tween);
            _childStarts.Add(duration);
            duration += tween.FullDuration;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyAt(float loopPosition)
        {
            if (loopPosition < _lastPosition)
            {
                // Going back: the children already reached return to their start, last one first.
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    if (_childStarts[i] <= _lastPosition)
                    {
                        _children[i].Goto(0);
                    }
                }
                _lastPosition = 0;
            }

            for (int i = 0; i < _children.Count; i++)
            {
                float start = _childStarts[i];
                float end = start + _children[i].FullDuration;
                if (start <= loopPosition && end >= _lastPosition)
                {
                    _children[i].Goto(System.Math.Min(loopPosition - start, _children[i].FullDuration));
                }
            }
            _lastPosition = loopPosition;
        }

        internal override bool HasDestroyedTarget()
        {
            foreach (Tween child in _children)
            {
                if (child.HasDestroyedTarget())
                {
                    return true;
                }
            }
            return base.HasDestroyedTarget();
        }
    }
}
