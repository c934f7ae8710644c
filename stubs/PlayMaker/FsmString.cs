// Stand-in for the PlayMaker asset: FsmString (a string variable an action's field holds).
namespace HutongGames.PlayMaker
{
    public class FsmString
    {
        public string Value { get; set; }

        public static implicit operator FsmString(string value)
        {
            FsmString variable = new FsmString();
            variable.Value = value;
            return variable;
        }
    }
}
