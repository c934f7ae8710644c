// Stand-in for the Unity engine: ParticleSystem (no particles; keeps only whether it plays).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Removes the emitted particles; there are none here, so nothing changes.
        /// </summary>
        public void Clear()
        {
        }
    }
}
