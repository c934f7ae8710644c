/*
 * Fires the animator's "Trigger" parameter whenever a collider enters this object's trigger.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.idlechoco
{
    public class ShippingDepotController : MonoBehaviour
    {
        public Animator animator;

        private void OnTriggerEnter(Collider other)
        {
            animator.SetTrigger("Trigger");
        }
    }
}
