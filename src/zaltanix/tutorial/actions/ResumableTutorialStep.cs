using HutongGames.PlayMaker;
using UnityEngine;

namespace zaltanix.tutorial.actions
{
    /// <summary>
    /// A tutorial step that decides whether a tutorial interrupted earlier resumes from it. Run on its
    /// own it prints the answer and finishes.
    /// </summary>
    public abstract class ResumableTutorialStep : FsmStateAction
    {
        public abstract bool ShouldResume();

        public override void OnEnter()
        {
            Debug.Log(GetType().Name + ": resume " + ShouldResume());
            Finish();
        }
    }
}
