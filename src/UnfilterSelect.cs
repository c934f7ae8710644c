/*
 * Clears any filter on the select system, such as one set by FilterSelect, when the state is
 * entered, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Unfilters the select system")]
    public class UnfilterSelect : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.selectSystem.Unfilter();

            Finish();
        }
    }
}
