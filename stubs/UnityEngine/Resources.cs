// Stand-in for the Unity engine: Resources, assets the host registered by path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host: what Load(path, type) returns.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        internal static void Reset()
        {
            assets.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path != null && assets.TryGetValue(path, out Object asset) && Object.Alive(asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            return null;
        }

        // Every live object of the type, assets and inactive objects too, as an array of that type.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.AllObjects(type);
        }
    }
}
