// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer (engine not available here): they hold their
// materials and enabled state; nothing is drawn.
namespace UnityEngine {
    public class Renderer : Component {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material material {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new[] { value }; }
        }

        public Material[] materials {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer { }
}
