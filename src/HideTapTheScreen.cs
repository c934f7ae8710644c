/*
 * Undoes ShowTapTheScreen: it hides the main menu's tap prompt and deactivates the first particle
 * system found under the first farm's door, where ShowTapTheScreen parents its tap effect.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.ui;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Hides tap the screen")]
    public class HideTapTheScreen : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            MainMenu mainMenu = ctrl.menuProvider.GetMenuNow<MainMenu>("MainMenu");
            mainMenu.HideTapScreen();

            MapFarmModel mapFarmModel = ctrl.gameController.mapController.farms[0];
            ParticleSystem tapShutterParticle = mapFarmModel.doorTransform.GetComponentInChildren<ParticleSystem>();
            // When no active particle system sits under the door, only the tap prompt is hidden.
            if (tapShutterParticle != null)
            {
                tapShutterParticle.gameObject.SetActive(false);
            }

            Finish();
        }
    }
}
