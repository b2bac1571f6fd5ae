// Stand-in for the Unity engine: Object, the base of everything the engine owns (Unity's == null for destroyed objects).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        internal bool destroyed;
        int instanceId;
        string m_Name = "";

        public Object()
        {
            instanceId = ++nextId;
            Engine.Track(this);
        }

        public virtual string name
        {
            // A destroyed object still returns its stored name here, whereas Unity throws a
            // MissingReferenceException when the name of a destroyed object is read.
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = Alive(a);
            bool aliveB = Alive(b);
            if (!aliveA || !aliveB)
            {
                return !aliveA && !aliveB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            Engine.Track(copy);
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (Alive(go))
            {
                go.dontDestroy = true;
            }
        }

        // Components (or GameObjects) on active scene objects only, as an array of the asked type.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject g in Engine.SceneObjects())
                {
                    if (g.activeInHierarchy)
                    {
                        found.Add(g);
                    }
                }
            }
            else
            {
                foreach (GameObject g in Engine.SceneObjects())
                {
                    if (!g.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in g.components)
                    {
                        if (type.IsInstanceOfType(c) && !c.destroyed)
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return Engine.TypedArray(found, type);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
    }
}
