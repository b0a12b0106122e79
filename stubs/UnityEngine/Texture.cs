// Stand-in for Unity's UnityEngine.Texture and Texture2D (engine not available here): blank placeholders.
namespace UnityEngine {
    public class Texture : Object { }

    public class Texture2D : Texture { }
}
