using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The map: one MapFarmModel per farm type (by type index), the parts shared by all farms and
    /// the game camera. MapSystem shows and hides its parts from the game's state.
    /// </summary>
    public class MapController : MonoBehaviour
    {
        public MapFarmModel[] farms;
        public Transform mayorTutorialTransform;
        public Transform mayorTutorialPrestigeTransform;
        public Camera gameCamera;
        public ParticleSystem targetCropFx;

        /// <summary>
        /// The silos in build order; as many are shown as the player has built.
        /// </summary>
        public Transform[] siloTransforms;

        /// <summary>
        /// Darkens the map during the first tutorial.
        /// </summary>
        public GameObject shadow;

        public Animator stargateAnimator;

        /// <summary>
        /// Plays while the stargate stands open.
        /// </summary>
        public ParticleSystem stargateParticles;
    }
}
