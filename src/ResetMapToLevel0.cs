/*
 * Prepares the map for the opening tutorial. The map farm is first refreshed for tutorial mode.
 * Each farm model is then put back at level 0, reset, and given a newly created mayor that is
 * moved under the map's mayor tutorial anchor.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.coreserver.controllers;
using zaltanix.tutorial.actions;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Reset the map for the initial tutorial")]
    public class ResetMapToLevel0 : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            ctrl.mapSystem.RefreshMapFarmForTutorial();

            for (var i = 0; i < ctrl.farmSystem.modelManager.models.Count; i++)
            {
                FarmModel farmModel = ctrl.farmSystem.modelManager.models[i];
                // The level is zeroed before ResetFarm runs, so the reset works from the level-0
                // state.
                farmModel.dynamicModel.level = 0;
                ctrl.farmSystem.ResetFarm(farmModel);
                ctrl.characterSystem.CreateMayor(farmModel);
                // Reparenting with a zeroed local transform places every mayor at the same point,
                // the anchor's origin.
                Transform mayorTransform = farmModel.mayor.transform;
                mayorTransform.SetParent(ctrl.gameController.mapController.mayorTutorialTransform);
                mayorTransform.localPosition = Vector3.zero;
                mayorTransform.localRotation = Quaternion.identity;
                mayorTransform.localScale = Vector3.one;
            }

            Finish();
        }
    }
}
