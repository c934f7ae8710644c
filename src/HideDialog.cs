/*
 * Hides the tutorial dialog menu, fetched by name from the menu provider, on entering the state
 * and finishes at once; it hides the same menu ShowDialog shows.
 */
using zaltanix.ui;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Hides the dialog menu")]
    public class HideDialog : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            TutorialDialogMenu dialogMenu = ctrl.menuProvider.GetMenuNow<TutorialDialogMenu>("TutorialDialogMenu");
            dialogMenu.Hide();
            Finish();
        }
    }
}
