/*
 * Shows the tutorial loading screen, fetched by name from the menu provider, and plays the
 * construction_factory UI sound with it, finishing immediately. HideTutorialLoadingScreen hides
 * the same screen.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Shows tutorial loading screen")]
    public class ShowTutorialLoadingScreen : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            TutorialLoadingScreen tutorialLoadingScreen = ctrl.menuProvider.GetMenuNow<TutorialLoadingScreen>("TutorialLoadingScreen");
            tutorialLoadingScreen.Show();
            ctrl.musicSystem.PlayUISound("construction_factory", string.Empty);

            Finish();
        }
    }
}
