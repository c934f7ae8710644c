using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// The conveyor belt's two animated ends. A tap speeds the belt up for a short while.
    /// </summary>
    public class BeltController : MonoBehaviour
    {
        /// <summary>
        /// Seconds the belt keeps the tap speed after the last tap, as long as the bakers do.
        /// </summary>
        private const float TAP_SPEED_DURATION = 0.5f;

        public Animator beltStartAnimator;
        public Animator beltEndAnimator;

        private float _tapSpeedTimeLeft;

        public void SetTapSpeed(float speed)
        {
            _tapSpeedTimeLeft = TAP_SPEED_DURATION;
            SetSpeed(speed);
        }

        private void Update()
        {
            if (_tapSpeedTimeLeft <= 0f)
            {
                return;
            }
            _tapSpeedTimeLeft -= Time.deltaTime;
            if (_tapSpeedTimeLeft <= 0f)
            {
                SetSpeed(1f);
            }
        }

        private void SetSpeed(float speed)
        {
            beltStartAnimator.speed = speed;
            beltEndAnimator.speed = speed;
        }
    }
}
