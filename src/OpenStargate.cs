/*
 * Triggers the map system's stargate-opening animation when the state is entered and finishes
 * right away, without waiting for the animation to end.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("PlayOpenStargateAnimation")]
    public class OpenStargate : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            ctrl.mapSystem.PlayOpenStargate();

            Finish();
        }
    }
}
