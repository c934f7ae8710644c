using System;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A farm's spots as CharacterSystem uses them. The two scientists share
    /// scientistSpotTransform by action: the regular scientist's spot for an action is at twice the
    /// action's value, the premium scientist's right after it, so both start (IDLE) at 0 and 1.
    /// </summary>
    public class GameFarmModel
    {
        public GameCropModel[] crops;
        public Transform[] mayorSpotTransforms;
        public Transform mechanicSpotTransform;
        public Transform[] scientistSpotTransform;
        public Transform engineerSpotTransform;
        public Transform extractorTransform;
        public LaboratoryStaticModel laboratoryModel;

        /// <summary>
        /// -1 when the spot is not one of the mayor's.
        /// </summary>
        public int GetMayorSpotIndex(Transform spot)
        {
            return Array.IndexOf(mayorSpotTransforms, spot);
        }

        public eTYPE_SCIENTIST_ACTTION GetScientistSpotAction(Transform spot)
        {
            return GetSpotAction(spot, 0);
        }

        public eTYPE_SCIENTIST_ACTTION GetScientistPremiumSpotAction(Transform spot)
        {
            return GetSpotAction(spot, 1);
        }

        public Transform GetScientistSpot(eTYPE_SCIENTIST_ACTTION action)
        {
            return scientistSpotTransform[(int)action * 2];
        }

        public Transform GetScientistPremiumSpot(eTYPE_SCIENTIST_ACTTION action)
        {
            return scientistSpotTransform[(int)action * 2 + 1];
        }

        /// <summary>
        /// A spot of the other scientist, or no spot of the laboratory, counts as IDLE.
        /// </summary>
        private eTYPE_SCIENTIST_ACTTION GetSpotAction(Transform spot, int premiumOffset)
        {
            int index = Array.IndexOf(scientistSpotTransform, spot);
            if (index < 0 || index % 2 != premiumOffset)
            {
                return eTYPE_SCIENTIST_ACTTION.IDLE;
            }
            return (eTYPE_SCIENTIST_ACTTION)(index / 2);
        }
    }
}
