/*
 * Shows the tutorial arrow at the FSM-supplied position through the game controller, then finishes
 * at once; HideTutorialArrows removes the arrows again.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.coreserver.controllers;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Shows the tutorial game arrow")]
    public class ShowTutorialArrow : FsmStateAction
    {
        public FsmVector3 arrowPosition;

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            ctrl.gameController.ShowTutorialArrow(arrowPosition.Value);

            Finish();
        }
    }
}
