// Stand-in for the Unity engine: SerializeField (a private field the view loader wires and fills).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
