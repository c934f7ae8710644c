/*
 * Plays the animation state named by animationKey on the Animator of the first farm model's mayor,
 * then finishes without waiting. The mayor must already exist, for example one created by
 * ResetMapToLevel0.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Filters the select system")]
    public class PlayMayorAnimation : FsmStateAction
    {
        public string animationKey;

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            Animator animator = ctrl.farmSystem.modelManager.models[0].mayor.GetComponent<Animator>();
            animator.Play(animationKey);
            Finish();
        }
    }
}
