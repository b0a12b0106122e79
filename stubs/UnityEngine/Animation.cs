// Stand-in for Unity's legacy UnityEngine.Animation (engine not available here): its clips are blank art, so a
// played clip is over at once.
namespace UnityEngine {
    public sealed class Animation : Behaviour {
        public bool isPlaying { get { return false; } }
        public bool Play() { return enabled && gameObject.activeInHierarchy; }
        public void Stop() { }
        public void Rewind() { }
    }
}
