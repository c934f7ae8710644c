// Stand-in for the DOTween asset: TweenExtensions (play control).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.isPlaying = false;
            return t;
        }

        /// <summary>Does nothing on a killed tween.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = t.isActive;
            return t;
        }
    }
}
