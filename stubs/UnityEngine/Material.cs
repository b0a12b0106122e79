// Stand-in for Unity's UnityEngine.Material (engine not available here): holds the textures and offsets set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }
}
