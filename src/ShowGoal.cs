/*
 * Shows the tutorial goal popup with its title localized from the TUTORIAL table using titleKey,
 * then finishes at once. WaitUntilPlants fills the same popup's progress and HideGoal hides it.
 */
using zaltanix.ui;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Shows goal popup")]
    public class ShowGoal : FsmStateAction
    {
        [Tooltip("Goal title")]
        public FsmString titleKey;

        public override void Reset()
        {
            titleKey = null;
        }

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            TutorialGoalMenu goalMenu = ctrl.menuProvider.GetMenuNow<TutorialGoalMenu>("TutorialGoalMenu");
            goalMenu.SetTitle(Language.Get(titleKey.Value, "TUTORIAL"));
            goalMenu.Show();
            Finish();
        }
    }
}
