/*
 * Shows the main menu's tap prompt, places a pooled FX_TapShutter particle on the first farm's
 * door and plays it. HideTapTheScreen later deactivates that particle.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Shows tap the screen")]
    public class ShowTapTheScreen : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            MainMenu mainMenu = ctrl.menuProvider.GetMenuNow<MainMenu>("MainMenu");
            mainMenu.ShowTapScreen();

            MapFarmModel mapFarmModel = ctrl.gameController.mapController.farms[0];

            ParticleSystem tapParticle = GameObjectPool.instance.getObject("FX_TapShutter",  true).GetComponent<ParticleSystem>();
            tapParticle.transform.SetParent(mapFarmModel.doorTransform);
            // The offset is local to the door transform, so the effect stays at the same spot on
            // the door wherever the door sits.
            tapParticle.transform.localPosition = new Vector3(-0.02f, 2.67f, -0.605f);

            tapParticle.Play();

            Finish();
        }
    }
}
