// Stand-in for Unity's UnityEngine.LineRenderer (engine not available here): holds its points; nothing is drawn.
namespace UnityEngine {
    public sealed class LineRenderer : Renderer {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }
}
