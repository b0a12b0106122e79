// Stand-in for Unity's UnityEngine.UI.Text (engine not available here): holds its text.
namespace UnityEngine.UI {
    public class Text : Graphic {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
