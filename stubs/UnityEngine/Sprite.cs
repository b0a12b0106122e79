// Stand-in for Unity's UnityEngine.Sprite (engine not available here): art is a blank placeholder.
namespace UnityEngine {
    public sealed class Sprite : Object { }
}
