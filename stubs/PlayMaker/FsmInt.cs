// Stand-in for the PlayMaker asset: FsmInt (an int variable an action's field holds).
namespace HutongGames.PlayMaker
{
    public class FsmInt
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value)
        {
            FsmInt variable = new FsmInt();
            variable.Value = value;
            return variable;
        }
    }
}
