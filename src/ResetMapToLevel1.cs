/*
 * Clears the tutorial scenery and rebuilds the map from scratch. Pooled objects under the mayor
 * anchor, the prestige anchor and the first farm's door are returned to the pool, and the shadow
 * is hidden. The map is cleared, each farm model is reset at level 0, and the map is redrawn.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Reset the map for the initial tutorial")]
    public class ResetMapToLevel1 : FsmStateAction
    {
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            Transform mayorTransform         = ctrl.gameController.mapController.mayorTutorialTransform;
            UnloadAllChildren(mayorTransform);

            Transform prestigeTransform = ctrl.gameController.mapController.mayorTutorialPrestigeTransform;
            UnloadAllChildren(prestigeTransform);

            Transform doorTransform = ctrl.gameController.mapController.farms[0].doorTransform;
            UnloadAllChildren(doorTransform);

            ctrl.mapSystem.HideShadow();
            ctrl.mapSystem.ClearMap();

            for (int i = 0; i < ctrl.farmSystem.modelManager.models.Count; i++)
            {
                FarmModel farmModel = ctrl.farmSystem.modelManager.models[i];
                farmModel.dynamicModel.level = 0;
                ctrl.farmSystem.ResetFarm(farmModel);
            }

            ctrl.mapSystem.RefreshMap();

            Finish();
        }

        /// <summary>
        /// Unloads children from the last index down to minIndex; walking backwards keeps the lower
        /// indices valid if unloading detaches a child. With 3 children and minIndex 0 it unloads
        /// indices 2, 1 and 0; a minIndex above the last index unloads nothing.
        /// </summary>
        private void UnloadAllChildren(Transform parentTransform, int minIndex = 0)
        {
            int childCount = parentTransform.childCount;
            for (int i = childCount - 1; i >= minIndex; i--)
            {
                Transform child = parentTransform.GetChild(i);
                GameObjectPool.instance.unloadObject(child.gameObject);
            }
        }
    }
}
