// Part of the Unity engine stand-in: Object.Instantiate. Copies what Unity saves with an object (public fields
// and [SerializeField] fields of saveable types); references into the original are pointed into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine {
    internal static class Cloner {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot, bool worldStays) {
            if (original == null) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null) {
                Object copy = CloneAsset(original, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Engine.BeginDefer();
            GameObject root = null;
            try {
                root = CloneStructure(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map)) {
                    if (pair.Key is Component c) {
                        CopyFields(c, pair.Value, map);
                        ((Component)pair.Value).AfterClone(c, asset => CloneAsset(asset, map));
                    }
                }
                root.SetSceneRecursive(parent != null ? parent.gameObject.sceneName : SceneManagement.SceneManager.SceneForNewObject());
                if (parent != null) {
                    root.transform.SetParent(parent, worldStays);
                }
                if (setPose) {
                    root.transform.position = pos;
                    root.transform.rotation = rot;
                }
            } finally {
                Engine.EndDefer(root);
            }
            return (Object)map[original];
        }

        static Object CloneAsset(Object original, Dictionary<object, object> map) {
            if (original == null) {
                return null;
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            copy.name = original.name;
            map[original] = copy;
            CopyFields(original, copy, map);
            return copy;
        }

        static GameObject CloneStructure(GameObject src, Dictionary<object, object> map) {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            foreach (Component c in src.components) {
                if (c.destroyed) {
                    continue;
                }
                Component copy;
                if (c.GetType() == typeof(Transform)) {
                    copy = go.transform;
                } else {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.AttachComponent(copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) {
                GameObject childCopy = CloneStructure(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // Saved fields: public or [SerializeField], not static/readonly/[NonSerialized], of a saveable type.
        static FieldInfo[] SavedFields(Type type) {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) {
                return fields;
            }
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(flags)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) {
                        continue;
                    }
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) {
                        continue;
                    }
                    if (Saveable(f.FieldType)) {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool Saveable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
                return true;
            }
            if (t.IsArray) {
                // Nested containers such as int[][] or List<List<int>> pass this check and are
                // copied, while Unity's serializer saves no jagged arrays or nested lists, so
                // Unity's Instantiate does not copy such fields.
                return t.GetArrayRank() == 1 && Saveable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                return Saveable(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map) {
            foreach (FieldInfo f in SavedFields(from.GetType())) {
                f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth) {
            // A null array, list or [Serializable] class value stays null in the clone; Unity's
            // serializer stores no null for these and gives the clone an empty array or list or a
            // new instance instead.
            if (v == null) {
                return null;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) {
                return v;
            }
            if (v is Object o) {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (depth > 10) {
                return null;
            }
            if (v is Array arr) {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) {
                    copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) {
                    copy.Add(CloneValue(item, map, depth + 1));
                }
                return copy;
            }
            if (v is UnityEventBase ev) {
                return ev.CloneFor(target => target is Object to && map.TryGetValue(to, out object m) ? m : target);
            }
            bool hasCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            object result = t.IsValueType || !hasCtor ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            foreach (FieldInfo f in SavedFields(t)) {
                f.SetValue(result, CloneValue(f.GetValue(v), map, depth + 1));
            }
            return result;
        }
    }
}
