// Stand-in for Unity's UnityEngine.Behaviour (engine not available here).
namespace UnityEngine {
    public class Behaviour : Component {
        [SerializeField] bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled == value) {
                    return;
                }
                m_Enabled = value;
                Engine.Refresh(this);
            }
        }

        /// <summary>
        /// Internal here, whereas Unity's isActiveAndEnabled is public.
        /// </summary>
        internal bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.activeInHierarchy; } }

        internal override bool WantsEnabled { get { return m_Enabled; } }
    }
}
