// Stand-in for Unity's UnityEngine.CircleCollider2D (engine not available here).
using System;

namespace UnityEngine {
    public sealed class CircleCollider2D : Collider2D {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Shape2D WorldShape() {
            Vector3 s = transform.lossyScale;
            return Shape2D.Circle(WorldCenter(), m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }
}
