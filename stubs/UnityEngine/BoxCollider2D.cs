// Stand-in for Unity's UnityEngine.BoxCollider2D (engine not available here).
using System;

namespace UnityEngine {
    public sealed class BoxCollider2D : Collider2D {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Shape2D WorldShape() {
            Vector3 s = transform.lossyScale;
            var half = new Vector2(m_Size.x * Math.Abs(s.x) * 0.5f, m_Size.y * Math.Abs(s.y) * 0.5f);
            return Shape2D.Box(WorldCenter(), half, WorldAngle());
        }
    }
}
