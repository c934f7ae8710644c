/*
 * Looks up the prestige loading screen by name from the menu provider and shows it when the state
 * is entered, finishing immediately without waiting for it to close.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Shows prestige menu")]
    public class ShowPrestigeScreen : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            PrestigeLoadingScreen prestigeLoadingScreen = ctrl.menuProvider.GetMenuNow<PrestigeLoadingScreen>("PrestigeLoadingScreen");
            prestigeLoadingScreen.Show();

            Finish();
        }
    }
}
