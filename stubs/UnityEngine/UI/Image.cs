// Stand-in for Unity's UnityEngine.UI.Image (engine not available here): holds its sprite and fill; not sealed,
// as the game derives from it.
namespace UnityEngine.UI {
    public class Image : Graphic {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
