/*
 * Resumes the drone system through the tutorial controller on entering the state and finishes
 * immediately, reversing PauseDrones.
 */
using zaltanix.coreserver.controllers;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Enables the drone system")]
    public class ResumeDrones : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.droneSystem.ResumeDrones();
            Finish();
        }
    }
}
