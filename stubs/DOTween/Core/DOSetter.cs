// Stand-in for the DOTween asset: DOSetter (writes the value a tween animates).
namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}
