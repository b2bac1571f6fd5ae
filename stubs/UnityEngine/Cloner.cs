// Stand-in for the Unity engine: Instantiate's deep copy (object tree, component fields, references into the tree remapped).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                Material material = original as Material;
                Object copy = material != null ? new Material(material) : original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.BeginDefer();
            try
            {
                root = CopyTree(source, null, map);
                root.name = source.name + "(Clone)";
                root.transform.localPosition = position ?? source.transform.position;
                root.transform.localRotation = rotation ?? source.transform.rotation;
                root.transform.localScale = source.transform.localScale;
                foreach (var pair in map)
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.EndDefer();
            }
            Engine.EndDeferActivate(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name);
            g.layer = source.layer;
            g.tag = source.tag;
            g.activeFlag = source.activeFlag;
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null)
            {
                g.transform.SetParentRaw(parent);
                g.transform.localPosition = source.transform.localPosition;
                g.transform.localRotation = source.transform.localRotation;
                g.transform.localScale = source.transform.localScale;
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = g.AddComponentRaw(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                if (!child.destroyed)
                {
                    CopyTree(child.gameObject, g.transform, map);
                }
            }
            return g;
        }

        // Engine parts: all their fields but [NonSerialized] ones. Scripts: public and [SerializeField] fields.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral)
                    {
                        continue;
                    }
                    if (!engine && !f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(from), map, 0);
                    if (value != Skip)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
            to.CopyState(from, map);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            // Any struct is copied whole, private and [NonSerialized] fields included, and Object
            // references inside it are not remapped; Unity copies only the serializable fields of
            // [Serializable] structs and remaps those references.
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (depth > 7)
            {
                return Skip;
            }
            Array array = value as Array;
            if (array != null)
            {
                // Elements that are themselves arrays or Lists are copied too; Unity's serializer
                // does not keep nested arrays or lists, so such a field would not carry over
                // there.
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object v = CopyValue(array.GetValue(i), map, depth + 1);
                    copy.SetValue(v == Skip ? null : v, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object v = CopyValue(item, map, depth + 1);
                    list.Add(v == Skip ? null : v);
                }
                return list;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly)
            {
                // Copies by the value's runtime type; Unity's serializer uses the field's declared
                // type, so a derived instance held in a base-typed field comes back as the base
                // type there.
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null)
                {
                    copy = ctor.Invoke(null);
                }
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null))
                        {
                            continue;
                        }
                        object v = CopyValue(f.GetValue(value), map, depth + 1);
                        if (v != Skip)
                        {
                            f.SetValue(copy, v);
                        }
                    }
                }
                return copy;
            }
            return Skip;
        }
    }
}
