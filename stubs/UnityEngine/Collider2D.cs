// Stand-in for Unity's UnityEngine.Collider2D (engine not available here). The world shape (x/y) is used by
// Physics2D for queries and for trigger/collision callbacks.
using System;

namespace UnityEngine {
    public abstract class Collider2D : Behaviour {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        // The Rigidbody2D this collider moves with: on its own object or a parent.
        internal Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds {
            get {
                Shape2D s = WorldShape();
                Vector2 e = s.AabbExtents();
                return new Bounds(new Vector3(s.center.x, s.center.y, transform.position.z), new Vector3(e.x * 2f, e.y * 2f, 0f));
            }
        }

        internal Vector2 WorldCenter() { return transform.TransformPoint(m_Offset); }

        internal float WorldAngle() {
            Vector3 r = transform.rotation * Vector3.right;
            return (float)Math.Atan2(r.y, r.x);
        }

        internal abstract Shape2D WorldShape();
    }
}
