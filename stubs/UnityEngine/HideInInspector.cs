// Stand-in for the Unity engine: HideInInspector, hides a field in the (absent) inspector.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
