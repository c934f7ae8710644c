// Stand-in for the DOTween asset: DOTween (creates tweens and steps every playing one after each frame's Update).
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps the tweens that play on their own (not inside a sequence) and advances them by the
    /// frame's delta time on FrameLoop.afterUpdate; FrameLoop.onReset kills them all.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            FrameLoop.afterUpdate += Step;
            FrameLoop.onReset += KillAll;
        }

        public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return Add(new Tweener(getter, setter, endValue, duration, null));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        /// <summary>Restarts every playing-list tween with this target; returns how many.</summary>
        internal static int Restart(object target)
        {
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (ReferenceEquals(tween.target, target))
                {
                    tween.Restart();
                    count++;
                }
            }
            return count;
        }

        private static void Step(float deltaTime)
        {
            // A copy, since setters may create or kill tweens.
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.isActive)
                {
                    tween.Step(deltaTime);
                }
            }
        }

        private static void KillAll()
        {
            foreach (Tween tween in _tweens)
            {
                tween.isActive = false;
                tween.isPlaying = false;
            }
            _tweens.Clear();
        }
    }
}
