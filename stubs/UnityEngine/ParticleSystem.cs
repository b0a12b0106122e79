// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available here): nothing is drawn, so Play has no
// visible effect; the duration is what was set.
namespace UnityEngine {
    public sealed class ParticleSystem : Component {
        [SerializeField] float m_Duration = 5f;

        public float duration { get { return m_Duration; } set { m_Duration = value; } }

        public void Play() { }
    }
}
