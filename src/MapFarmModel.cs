using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// One farm on the map: its crops, buildings and the spots its staff use.
    /// </summary>
    public class MapFarmModel : MonoBehaviour
    {
        public MapCropModel[] crops;
        public Transform doorTransform;
        public Transform beltTransform;
        public Transform[] mayorSpotTransforms;
        public Transform mechanicSpotTransform;

        /// <summary>
        /// The laboratory spots by scientist action: see GameFarmModel.
        /// </summary>
        public Transform[] scientistSpotTransform;

        public Transform engineerSpotTransform;
        public Transform extractorTransform;
        public Transform productionTransform;
        public ShippingDepotController shippingDepot;

        /// <summary>
        /// The vehicles parked at the shipping depot, by vehicle slot.
        /// </summary>
        public Transform[] vehicleTransforms;

        /// <summary>
        /// The trucks, by truck slot.
        /// </summary>
        public TruckController[] trucks;
    }
}
