// Stand-in for Unity's script messaging (engine not available here): methods found by name via reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // The most derived method of that name taking no argument or one, private ones included.
        public static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name), out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        if (found == null || m.GetParameters().Length == 0)
                        {
                            found = m;
                        }
                    }
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        public static bool Has(object target, string name)
        {
            return Find(target.GetType(), name) != null;
        }

        // Calls the message if the target has it; exceptions are printed. Returns what the method returned.
        public static object Send(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            return Call(target, m, null, false);
        }

        public static object Call(object target, MethodInfo m, object arg, bool hasArg)
        {
            object[] args = m.GetParameters().Length == 1 ? new object[] { hasArg ? arg : null } : null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Host.Exception(e);
                return null;
            }
        }
    }
}
