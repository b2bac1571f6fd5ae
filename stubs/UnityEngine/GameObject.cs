// Stand-in for the Unity engine: GameObject, a named holder of components with a Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isAsset;
        internal bool dontDestroy;
        Transform m_Transform;

        /// <summary>
        /// Any int is kept here; Unity's layer setter rejects values outside 0 to 31 with an error.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is kept here; Unity throws when this is set to a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.Attach(this);
            components.Add(m_Transform);
            Engine.AddGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_Transform.parent;
                return activeFlag && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
        }

        // Unity 4's legacy flag: get is activeSelf, set is SetActive.
        public bool active
        {
            get { return activeFlag; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            Engine.ChangeActive(this, delegate { activeFlag = value; });
        }

        public void SetActiveRecursively(bool state)
        {
            Engine.ChangeActive(this, delegate { SetFlagRecursively(transform, state); });
        }

        static void SetFlagRecursively(Transform t, bool state)
        {
            t.gameObject.activeFlag = state;
            foreach (Transform child in t.children)
            {
                SetFlagRecursively(child, state);
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            Component c = AddComponentRaw(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !isAsset && activeInHierarchy && !Engine.AwakeDeferred)
            {
                Engine.Activate(mb);
            }
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            components.Add(c);
            Engine.AddComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (Component c in CollectInChildren(typeof(T), includeInactive))
            {
                found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        List<Component> CollectInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(transform, type, includeInactive, found);
            return found;
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            GameObject g = t.gameObject;
            if (!includeInactive && !g.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in g.components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    found.Add(c);
                }
            }
            foreach (Transform child in t.children)
            {
                Collect(child, type, includeInactive, found);
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (c is MonoBehaviour && !c.destroyed)
                    {
                        received |= Messages.Send((MonoBehaviour)c, methodName, null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Active scene objects only; "a/b" finds b whose parent is a (a leading '/' asks for a root).
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string[] path = name.Split('/');
            bool rooted = name.StartsWith("/");
            List<string> parts = new List<string>();
            foreach (string p in path)
            {
                if (p.Length > 0)
                {
                    parts.Add(p);
                }
            }
            if (parts.Count == 0)
            {
                return null;
            }
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (g.activeInHierarchy && Matches(g.transform, parts, rooted))
                {
                    return g;
                }
            }
            return null;
        }

        static bool Matches(Transform t, List<string> parts, bool rooted)
        {
            for (int i = parts.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(t, null) || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !rooted || ReferenceEquals(t, null);
        }
    }
}
