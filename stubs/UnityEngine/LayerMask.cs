// Stand-in for Unity's UnityEngine.LayerMask (engine not available here). Unity's built-in layer names keep their
// indices; every other name gets its own index (8 and up) the first time it is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    [Serializable]
    public struct LayerMask {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        static int nextLayer = 8;

        [SerializeField] int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        public static int NameToLayer(string layerName) {
            if (string.IsNullOrEmpty(layerName)) {
                return -1;
            }
            lock (layers) {
                if (!layers.TryGetValue(layerName, out int index)) {
                    if (nextLayer > 31) {
                        return -1;
                    }
                    index = nextLayer++;
                    layers[layerName] = index;
                }
                return index;
            }
        }
    }
}
