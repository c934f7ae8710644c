/*
 * Hides the tutorial loading screen, looked up by name from the menu provider, as soon as the
 * state is entered, then finishes; ShowTutorialLoadingScreen shows the same screen.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Hides tutorial loading screen")]
    public class HideTutorialLoadingScreen : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            TutorialLoadingScreen tutorialLoadingScreen = ctrl.menuProvider.GetMenuNow<TutorialLoadingScreen>("TutorialLoadingScreen");
            tutorialLoadingScreen.Hide();
            Finish();
        }
    }
}
