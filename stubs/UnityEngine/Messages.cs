// Stand-in for the Unity engine: engine messages (Awake, Update, OnTriggerEnter, SendMessage...) by name through reflection, cached.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            MethodInfo zero = null;
            MethodInfo one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null)
                    {
                        zero = m;
                    }
                    else if (n == 1 && one == null)
                    {
                        one = m;
                    }
                }
                if (zero != null || one != null)
                {
                    break;
                }
            }
            found = withArg ? (one ?? zero) : (zero ?? one);
            cache[key] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name)
        {
            return Find(mb.GetType(), name, false) != null;
        }

        // Calls the method; an exception in it is logged (Debug.LogError), as Unity does, and play goes on.
        internal static object Call(MonoBehaviour mb, string name, object arg, out bool found)
        {
            MethodInfo m = Find(mb.GetType(), name, arg != null);
            found = m != null;
            if (m == null)
            {
                return null;
            }
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object a = arg;
                if (a == null && pt.IsValueType)
                {
                    a = Activator.CreateInstance(pt);
                }
                else if (a != null && !pt.IsInstanceOfType(a))
                {
                    try
                    {
                        a = Convert.ChangeType(a, pt);
                    }
                    catch (Exception)
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": wrong parameter type");
                        return null;
                    }
                }
                args = new object[] { a };
            }
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            object result = Call(mb, name, arg, out bool found);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !mb.destroyed)
            {
                Engine.StartCoroutine(mb, routine, null);
            }
            return found;
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}
