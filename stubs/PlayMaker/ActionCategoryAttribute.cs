// Stand-in for the PlayMaker asset: ActionCategoryAttribute (groups an action in the editor's browser).
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
        }
    }
}
