/*
 * Asks the map system to hide its shadow on entering the state, then finishes immediately; the
 * action takes no inputs.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Hides shadow")]
    public class HideShadow : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.mapSystem.HideShadow();
            Finish();
        }
    }
}
