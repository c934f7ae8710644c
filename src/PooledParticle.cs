using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A pooled map effect. A one-shot effect (duration above 0) stops after duration seconds and
    /// goes back to the pool by itself; one that plays until stopped stays with its user, who may
    /// play it again (the prestige sequence's galaxy) or unload it (its portal).
    /// </summary>
    public class PooledParticle : MonoBehaviour
    {
        public ParticleSystem effect;

        /// <summary>
        /// Seconds the effect plays before it stops by itself; 0 plays until stopped.
        /// </summary>
        public float duration;

        private float _timeLeft;
        private bool _wasPlaying;

        /// <summary>
        /// Moves the effect under parent, onto its position.
        /// </summary>
        public void SetParentTransform(Transform parent)
        {
            transform.SetParent(parent, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        private void Update()
        {
            if (!effect.isPlaying)
            {
                _wasPlaying = false;
            }
            else if (!_wasPlaying)
            {
                _wasPlaying = true;
                _timeLeft = duration;
            }
            else if (duration > 0f)
            {
                _timeLeft -= Time.deltaTime;
                if (_timeLeft <= 0f)
                {
                    effect.Stop();
                    _wasPlaying = false;
                    ReturnToPool();
                }
            }
        }

        protected virtual void ReturnToPool()
        {
            GameObjectPool.instance.unloadObject(gameObject);
        }
    }
}
