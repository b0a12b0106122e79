// Stand-in for Unity's UnityEngine.UI.Graphic (engine not available here): holds its colour; nothing is drawn.
namespace UnityEngine.UI {
    public abstract class Graphic : Behaviour {
        [SerializeField] Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
}
