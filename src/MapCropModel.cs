using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One crop of a farm on the map: the crop itself (the first one carries the kitchen) and the
    /// spots of its bakers, chefs and manager.
    /// </summary>
    public class MapCropModel : MonoBehaviour
    {
        public Transform cropTransform;
        public Transform[] workerSpotTransforms;
        public Transform[] chefSpotTransforms;
        public Transform[] managerSpotTransforms;
    }
}
