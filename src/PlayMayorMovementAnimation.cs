/*
 * Plays animationKey on the Animator of the parent of the map's mayor tutorial anchor, the anchor
 * under which ResetMapToLevel0 places each mayor.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Filters the select system")]
    public class PlayMayorMovementAnimation : FsmStateAction
    {
        public String animationKey;

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            Animator animator = ctrl.gameController.mapController.mayorTutorialTransform.parent.GetComponent<Animator>();
            // Rebind resets the Animator's bindings and state, so the requested state starts fresh
            // even if an earlier animation left it partway through.
            animator.Rebind();
            animator.Play(animationKey);

            Finish();
        }
    }
}
