// Stand-in for Unity's UnityEngine.UI.InputField (engine not available here): holds its text.
namespace UnityEngine.UI {
    public class InputField : Selectable {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
