using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Now and then a drone flies over the map, high above the buildings; tapped, it is caught
    /// (DroneController), else it flies out of sight. The tutorial pauses drones.
    /// </summary>
    public class DroneSystem
    {
        public const float MIN_DRONE_INTERVAL = 45f;
        public const float MAX_DRONE_INTERVAL = 90f;

        private const string DRONE_POOL_NAME = "Drone";
        private const float DRONE_SPEED = 2.5f;

        /// <summary>
        /// The flight, in front of the map (lower z) so a tap on the drone catches it.
        /// </summary>
        private static readonly Vector3 FLIGHT_START = new Vector3(-5f, 12f, -5f);
        private static readonly Vector3 FLIGHT_END = new Vector3(35f, 12f, -5f);

        private DroneController _drone;
        private float _timeToNextDrone;
        private bool _isPaused;

        public void Enable()
        {
            RemoveDrone();
            _isPaused = false;
            ScheduleNextDrone();
        }

        public void UpdateSystem(float deltaTime)
        {
            if (_isPaused)
            {
                return;
            }

            if (_drone == null)
            {
                _timeToNextDrone -= deltaTime;
                if (_timeToNextDrone <= 0f)
                {
                    _drone = GameObjectPool.instance.getObject(DRONE_POOL_NAME).GetComponent<DroneController>();
                    _drone.transform.position = FLIGHT_START;
                }
                return;
            }

            Transform droneTransform = _drone.transform;
            Vector3 toEnd = FLIGHT_END - droneTransform.position;
            float distance = toEnd.magnitude;
            float step = DRONE_SPEED * deltaTime;
            if (distance > step)
            {
                droneTransform.position += toEnd * (step / distance);
            }
            else
            {
                RemoveDrone();
            }
        }

        /// <summary>
        /// Sends the flying drone away and launches no other until ResumeDrones.
        /// </summary>
        public void PauseDrones()
        {
            RemoveDrone();
            _isPaused = true;
        }

        public void ResumeDrones()
        {
            _isPaused = false;
        }

        /// <summary>
        /// Takes the flying drone off the map (caught or out of sight); the next one comes after
        /// a new wait.
        /// </summary>
        public void RemoveDrone()
        {
            if (_drone == null)
            {
                return;
            }
            GameObjectPool.instance.unloadObject(_drone.gameObject);
            _drone = null;
            ScheduleNextDrone();
        }

        private void ScheduleNextDrone()
        {
            _timeToNextDrone = Random.Range(MIN_DRONE_INTERVAL, MAX_DRONE_INTERVAL);
        }
    }
}
