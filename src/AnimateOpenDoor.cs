/*
 * Plays the door-opening effect on the first farm when a tutorial state is entered. It enables the
 * Animator under that farm's door if one exists, plays the open_door UI sound either way, and
 * finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Animates the door opening")]
    public class AnimateOpenDoor : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            MapFarmModel mapFarmModel        = ctrl.gameController.mapController.farms[0];
            Animator doorAnimator            = mapFarmModel.doorTransform.GetComponentInChildren<Animator>();
            if (doorAnimator != null)
            {
                doorAnimator.enabled = true;
            }

            ctrl.musicSystem.PlayUISound("open_door", string.Empty);

            Finish();
        }
    }
}
