// Stand-in for Unity's UnityEngine.LineRenderer (engine not available here): holds its points and widths; nothing is drawn.
namespace UnityEngine {
    public sealed class LineRenderer : Renderer {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

        public void SetWidth(float start, float end) {
            m_StartWidth = start;
            m_EndWidth = end;
        }
    }
}
