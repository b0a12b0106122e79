// Stand-in for Unity's UnityEngine.Bounds (engine not available here): an axis-aligned box.
using System;

namespace UnityEngine {
    [Serializable]
    public struct Bounds {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 size { get { return m_Extents * 2f; } }
        /// <summary>
        /// Private here, while Unity's Bounds exposes min and max publicly, along with center and
        /// extents.
        /// </summary>
        Vector3 min { get { return m_Center - m_Extents; } }
        Vector3 max { get { return m_Center + m_Extents; } }

        public bool Contains(Vector3 point) {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public Vector3 ClosestPoint(Vector3 point) {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
        }
    }
}
