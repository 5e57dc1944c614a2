// Stand-in for Unity (engine core): finds and calls message methods by name (private too), like Unity's messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> _cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods of that name with 0 or 1 parameters, most derived first, up to (not including) the core base types.
        public static MethodInfo[] Find(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject)
                && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            _cache[(type, name)] = found;
            return found;
        }

        public static MethodInfo FindNoArgs(Type type, string name)
        {
            foreach (MethodInfo m in Find(type, name))
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        public static Action MakeAction(object target, string name)
        {
            MethodInfo m = FindNoArgs(target.GetType(), name);
            if (m == null || m.ReturnType != typeof(void))
            {
                return null;
            }
            return (Action)Delegate.CreateDelegate(typeof(Action), target, m);
        }

        // Calls the no-argument method if there is one; returns what it returned (Start may be a coroutine).
        public static object Call(object target, string name)
        {
            MethodInfo m = FindNoArgs(target.GetType(), name);
            return m == null ? null : Invoke(m, target, null);
        }

        // Calls the method with the argument if it takes one of that type, else without argument.
        public static bool Send(object target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && Accepts(ps[0].ParameterType, value))
                {
                    Invoke(m, target, new[] { value });
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(m, target, null);
                    return true;
                }
            }
            return false;
        }

        static bool Accepts(Type type, object value)
        {
            if (value == null)
            {
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            }
            return type.IsInstanceOfType(value);
        }

        public static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                    return null;
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.Report(e.InnerException ?? e);
                return null;
            }
        }
    }
}
