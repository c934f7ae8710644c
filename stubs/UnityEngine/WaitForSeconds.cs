// Stand-in for the Unity engine: WaitForSeconds (a coroutine waits that much game time).
namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
