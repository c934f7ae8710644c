// Stand-in for the Unity engine: HideInInspector (a public field the view loader leaves alone).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
