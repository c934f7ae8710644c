// Stand-in for the PlayMaker asset: FsmStateAction (base of the tutorial's state actions).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// One action of a state. PlayMakerFSM.Run calls OnEnter, then OnUpdate each frame until
    /// Finish(), then OnExit. Reset is only called by the editor when the action is added.
    /// </summary>
    public abstract class FsmStateAction
    {
        public GameObject Owner { get; internal set; }

        public bool Finished { get; internal set; }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}
