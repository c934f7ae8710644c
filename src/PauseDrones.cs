/*
 * Pauses the drone system through the tutorial controller on entering the state and finishes
 * immediately; ResumeDrones reverses it.
 */
using zaltanix.coreserver.controllers;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Disables the drone system")]
    public class PauseDrones : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.droneSystem.PauseDrones();
            Finish();
        }
    }
}
