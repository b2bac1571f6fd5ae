// Stand-in for the Unity engine: ExecuteInEditMode, runs a script in the (absent) editor.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
