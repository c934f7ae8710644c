// Stand-in for the PlayMaker asset: FsmVector3 (a Vector3 variable an action's field holds).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmVector3
    {
        public Vector3 Value { get; set; }

        public static implicit operator FsmVector3(Vector3 value)
        {
            FsmVector3 variable = new FsmVector3();
            variable.Value = value;
            return variable;
        }
    }
}
