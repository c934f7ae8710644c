/*
 * Keeps the state active until the first farm has at least targetPlants plants, and updates the
 * goal popup's fill each frame with plants divided by the target.
 */
using zaltanix.coreserver.controllers;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Unfilters the select system")]
    public class WaitUntilPlants : FsmStateAction
    {
        public FsmInt targetPlants;

        FarmSystem _farmSystem;
        TutorialGoalMenu _goalMenu;

        public override void Reset()
        {
            base.Reset();
            _farmSystem = null;
        }

        /// <summary>
        /// OnEnter does not call Finish, so OnUpdate keeps running each frame until the target is
        /// met.
        /// </summary>
        public override void OnEnter()
        {
            IdleChocoTutorialController ctrl = Owner.GetComponent<IdleChocoTutorialController>();
            _farmSystem = ctrl.farmSystem;
            _goalMenu = ctrl.menuProvider.GetMenuNow<TutorialGoalMenu>("TutorialGoalMenu");
        }

        public override void OnUpdate()
        {
            // Example: 3 plants with a target of 10 give a fill of 0.3; the fill reaches 1 or more
            // on the frame the state finishes.
            _goalMenu.SetFillAmount((float)_farmSystem.modelManager.models[0].plants / (float)targetPlants.Value);
            if (_farmSystem.modelManager.models[0].plants >= targetPlants.Value)
            {
                Finish();
            }
        }

        public override void OnExit()
        {
            _farmSystem = null;
        }
    }
}
