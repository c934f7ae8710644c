// Stand-in for the DOTween asset: Tweener (animates one number from its value at start to an end value).
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly DOGetter<double> _getter;
        private readonly DOSetter<double> _setter;
        private readonly double _endValue;
        private double _startValue;

        internal Tweener(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration, object target)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            this.duration = duration;
            this.target = target;
            // DOTween's default ease.
            ease = Ease.OutQuad;
        }

        internal override void Startup()
        {
            _startValue = _getter();
        }

        internal override void ApplyAt(float loopPosition)
        {
            double t = duration > 0 ? loopPosition / duration : 1;
            _setter(_startValue + (_endValue - _startValue) * t);
        }
    }
}
