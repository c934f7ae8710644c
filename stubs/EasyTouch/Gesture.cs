// Stand-in for the EasyTouch asset: Gesture (what a touch event hands its handlers).
namespace HedgehogTeam.EasyTouch
{
    public class Gesture : BaseFinger
    {
    }
}
