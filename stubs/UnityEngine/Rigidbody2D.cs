// Stand-in for Unity's UnityEngine.Rigidbody2D and RigidbodyConstraints2D (engine not available here). It marks
// the colliders that take part in contact callbacks; it does not move anything.
using System;

namespace UnityEngine {
    [Flags]
    public enum RigidbodyConstraints2D {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7,
    }

    public sealed class Rigidbody2D : Component {
        [SerializeField] RigidbodyConstraints2D m_Constraints;
        [SerializeField] float m_Mass = 1f;

        public RigidbodyConstraints2D constraints { get { return m_Constraints; } set { m_Constraints = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
    }
}
