using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A crop's spots as CharacterSystem hands them out: all of them, and those still free.
    /// </summary>
    public class GameCropModel
    {
        public List<Transform> freeFarmerSpotTransforms;
        public List<Transform> allFarmerSpotTransforms;
        public List<Transform> freeChefSpotTransforms;
        public List<Transform> allChefSpotTransforms;
        public Transform[] managerSpotTransforms;
    }
}
