// Stand-in for the DOTween asset: ShortcutExtensions (tweens on Unity components).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(() => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = snapping ? (float)Math.Round(x) : (float)x;
                target.localPosition = position;
            }, endValue, duration, target));
        }

        /// <summary>Restarts the tweens whose target is this component; returns how many.</summary>
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            return DOTween.Restart(target);
        }
    }
}
