// Stand-in for Unity's UnityEngine.RectTransform (engine not available here). The rectangle's size is sizeDelta
// plus the anchor span of the parent rectangle (the parent of a root rectangle is the screen); anchoredPosition is
// the pivot's offset from the anchor reference point.
namespace UnityEngine {
    public sealed class RectTransform : Transform {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Keep(() => m_AnchorMin = value); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Keep(() => m_AnchorMax = value); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector2 anchoredPosition {
            get {
                Vector2 r = AnchorReference();
                return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y);
            }
            set {
                Vector2 r = AnchorReference();
                m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z);
            }
        }

        public Rect rect {
            get {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        Rect ParentRect() {
            if (parentTransform is RectTransform p) {
                return p.rect;
            }
            return new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
        }

        Vector2 Size() {
            Rect p = ParentRect();
            return new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * p.width, m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * p.height);
        }

        Vector2 AnchorReference() {
            Rect p = ParentRect();
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(p.x + p.width * ax, p.y + p.height * ay);
        }

        // Changing an anchor keeps the anchored position, as in Unity.
        void Keep(System.Action change) {
            Vector2 a = anchoredPosition;
            change();
            anchoredPosition = a;
        }
    }
}
