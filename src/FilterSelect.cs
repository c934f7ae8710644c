/*
 * Limits the select system to one kind of selection when the state is entered, passing the
 * configured type and the FSM's farmTypeIndex value, then finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Filters the select system")]
    public class FilterSelect : FsmStateAction
    {
        public SelectController.eType type;
        public FsmInt farmTypeIndex;

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.selectSystem.Filter(type, farmTypeIndex.Value);

            Finish();
        }
    }
}
