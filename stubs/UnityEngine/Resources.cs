// Stand-in for the Unity engine: Resources (no assets to load).
using System;

namespace UnityEngine
{
    public static class Resources
    {
        // Nothing is registered: every load finds nothing.
        public static Object Load(string path, Type systemTypeInstance)
        {
            return null;
        }

        // Every live object of the type, assets and inactive objects too, as an array of that type.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.AllObjects(type);
        }
    }
}
