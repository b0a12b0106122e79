// Stand-in for Unity's UnityEngine.UI.Selectable (engine not available here).
namespace UnityEngine.UI {
    public class Selectable : Behaviour {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Whether a click would reach it: interactable, active, enabled and not in a non-interactable CanvasGroup.
        internal bool IsInteractable() {
            if (!m_Interactable || !isActiveAndEnabled) {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent) {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>()) {
                    if (g.enabled && !g.interactable) {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
