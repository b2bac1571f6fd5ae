// Stand-in for the Unity engine: AddComponentMenu, a script's place in the (absent) editor menu.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName)
        {
            componentMenu = menuName;
        }

        public string componentMenu { get; private set; }
    }
}
