// Stand-in for Unity's UnityEngine.UI.Button (engine not available here). The host clicks it with Press().
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Button : Selectable {
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // Host side: a click as the player makes it; refused (false) when the button is not interactable.
        public bool Press() {
            if (!IsInteractable()) {
                return false;
            }
            m_OnClick.Invoke();
            return true;
        }

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }
    }
}
