/*
 * Places a mayor for the prestige step of the tutorial. A pooled Mayor object is taken, enabled,
 * tied to the first farm model and parented to the map's prestige anchor with its local transform
 * reset. It is then set to the Prestige animation.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.coreserver.controllers;
using zaltanix.tutorial.actions;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Reset the map for the initial tutorial")]
    public class CreateMayorsForEndPrestige : FsmStateAction
    {

        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();

            FarmModel farmModel = ctrl.farmSystem.modelManager.models[0];
            CharacterController mayor = GameObjectPool.instance.getObject("Mayor", true).GetComponent<CharacterController>();
            mayor.Enable();
            mayor.farmModel = farmModel;
            mayor.targetSpot = ctrl.gameController.mapController.mayorTutorialPrestigeTransform;
            // Parenting and then resetting the local position, rotation and scale pins the mayor
            // exactly on the anchor, whatever pose the pooled object had before.
            mayor.cachedTransform.SetParent(ctrl.gameController.mapController.mayorTutorialPrestigeTransform);
            mayor.cachedTransform.localPosition = Vector3.zero;
            mayor.cachedTransform.localRotation = Quaternion.identity;
            mayor.cachedTransform.localScale = Vector3.one;
            mayor.animator.Play("Prestige");
            
            Finish();
        }
    }
}
