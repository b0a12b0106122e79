// Stand-in for Unity's UnityEngine.Sprite (engine not available here): art is a blank placeholder.
namespace UnityEngine {
    public sealed class Sprite : Object {
        Texture2D blank;

        public Texture2D texture { get { return blank ?? (blank = new Texture2D { name = name }); } }
    }
}
