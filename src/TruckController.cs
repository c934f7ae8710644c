using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// A truck driving back and forth between its parking place and its farm's shipping depot.
    /// Each arrival at the depot enters the depot's trigger, which plays the depot's animation.
    /// </summary>
    public class TruckController : MonoBehaviour
    {
        public float speed = 2f;

        private ShippingDepotController _depot;
        private Vector3 _parkingPosition;
        private bool _isGoingToDepot;

        /// <summary>
        /// Starts driving to the depot; the place of the first call is where the truck parks.
        /// </summary>
        public void Drive(ShippingDepotController depot)
        {
            if (_depot == null)
            {
                _parkingPosition = transform.position;
            }
            _depot = depot;
            _isGoingToDepot = true;
        }

        private void Update()
        {
            if (_depot == null)
            {
                return;
            }

            Vector3 target = _isGoingToDepot ? _depot.transform.position : _parkingPosition;
            Vector3 toTarget = target - transform.position;
            float distance = toTarget.magnitude;
            float step = speed * Time.deltaTime;
            if (distance > step)
            {
                transform.position += toTarget * (step / distance);
                return;
            }

            transform.position = target;
            if (_isGoingToDepot)
            {
                _depot.gameObject.SendMessage("OnTriggerEnter", GetComponent<Collider>());
            }
            _isGoingToDepot = !_isGoingToDepot;
        }
    }
}
