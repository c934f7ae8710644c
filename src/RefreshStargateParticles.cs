/*
 * Asks the map system to refresh the stargate particle effects when the state is entered, then
 * finishes immediately with no inputs and no waiting.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Play Idle stargate")]
    public class RefreshStargateParticles : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            ctrl.mapSystem.RefreshStargateParticles();

            Finish();
        }
    }
}
