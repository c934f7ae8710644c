/*
 * Removes the tutorial arrows through the game controller when the state is entered and finishes
 * immediately; it undoes what ShowTutorialArrow displays.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.coreserver.controllers;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Hides the tutorial game arrows")]
    public class HideTutorialArrows : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.gameController.HideTutorialArrows();

            Finish();
        }
    }
}
