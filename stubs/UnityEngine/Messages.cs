// Part of the Unity engine stand-in: calls script messages (Awake, Update, OnTriggerEnter2D, ...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Messages {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name taking `argc` parameters, declared by the script's own classes.
        // Only methods count: a field or event of that name (e.g. an event called OnDestroy) is not a message.
        internal static MethodInfo Find(Type type, string name, int argc) {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out MethodInfo found)) {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                    && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(flags)) {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) {
                        found = m;
                        break;
                    }
                }
                if (found != null) {
                    break;
                }
            }
            cache[key] = found;
            return found;
        }

        internal static bool Has(Object target, string name, int argc) {
            return Find(target.GetType(), name, argc) != null;
        }

        // Calls the message if the target has it; an exception is logged, as Unity does, and play goes on.
        internal static object Send(Object target, string name, params object[] args) {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) {
                return null;
            }
            try {
                return m.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
            } catch (ArgumentException e) {
                Debug.LogException(e);
            }
            return null;
        }
    }
}
