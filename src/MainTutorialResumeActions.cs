using zaltanix.tutorial;
using zaltanix.tutorial.actions;
using HutongGames.PlayMaker;
using UnityEngine;

namespace zaltanix.idlechoco
{
    /// <summary>
    /// Resumes the tutorial when saved progress is at most maxProgressLevel and the tutorial is not
    /// finished (FINISHED_PROGRESS).
    /// </summary>
    [ActionCategory("MainTutorialResume")]
    public class ProgressResumeStep : ResumableTutorialStep
    {
        public FsmInt maxProgressLevel;

        public override bool ShouldResume()
        {
            var ctrl = Owner.GetComponent<TutorialController>();
            var progress = ctrl.GetProgress();
            if (progress <= maxProgressLevel.Value && progress != TutorialController.FINISHED_PROGRESS)
            {
                return true;
            }
            return false;
        }
    }

    public class MainTutorialResumeActions : MonoBehaviour
    {
        
    }
}
