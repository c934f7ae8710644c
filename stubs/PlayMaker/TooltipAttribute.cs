// Stand-in for the PlayMaker asset: TooltipAttribute (editor help text on actions and their fields).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
        }
    }
}
