// Stand-in for Unity's UnityEngine.TextAsset (engine not available here): a text file asset.
namespace UnityEngine {
    public class TextAsset : Object {
        readonly string content;

        public TextAsset(string text) { content = text ?? ""; }

        public string text { get { return content; } }
    }
}
