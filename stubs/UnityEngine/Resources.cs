// Stand-in for Unity's UnityEngine.Resources (engine not available here). Assets are what the host registered
// with Resources.Register; art (a Sprite or texture) that was not registered loads as a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host side: makes `asset` loadable under `path`. A GameObject becomes a prefab: it leaves the scene and
        // its scripts do not run (build its children before adding their components).
        public static void Register(string path, Object asset) {
            if (asset is GameObject go) {
                EngineLoop.MakePrefab(go);
            }
            assets[path] = asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type) {
            if (assets.TryGetValue(path, out Object asset) && asset != null && type.IsInstanceOfType(asset)) {
                return asset;
            }
            Object blank = null;
            if (type == typeof(Sprite)) {
                blank = new Sprite();
            } else if (type == typeof(Texture) || type == typeof(Texture2D)) {
                blank = new Texture2D();
            }
            if (blank != null) {
                blank.name = path;
            }
            return blank;
        }

        internal static void Reset() { assets.Clear(); }
    }
}
