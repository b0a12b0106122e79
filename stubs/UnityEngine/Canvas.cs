// Stand-in for Unity's UnityEngine.Canvas and CanvasGroup (engine not available here): they hold what is set.
namespace UnityEngine {
    public sealed class Canvas : Behaviour {
        [SerializeField] float m_ScaleFactor = 1f;

        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }

    public sealed class CanvasGroup : Behaviour {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}
