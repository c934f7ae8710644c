/*
 * Hides the tutorial goal popup, fetched by name from the menu provider, when the state is entered
 * and finishes at once; it hides what ShowGoal displays.
 */
using zaltanix.ui;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Hides the goal popup")]
    public class HideGoal : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            TutorialGoalMenu goalMenu = ctrl.menuProvider.GetMenuNow<TutorialGoalMenu>("TutorialGoalMenu");
            goalMenu.Hide();
            Finish();
        }
    }
}
