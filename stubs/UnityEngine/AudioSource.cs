// Stand-in for Unity's UnityEngine.AudioSource (engine not available here): silent; it only remembers whether it
// was told to play.
namespace UnityEngine {
    public sealed class AudioSource : Behaviour {
        bool playing;

        public bool isPlaying { get { return playing && isActiveAndEnabled; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
