// Stand-in for the EasyTouch asset: BaseFinger (which finger, and where on the screen).
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class BaseFinger
    {
        public int fingerIndex;
        public Vector2 position;
    }
}
