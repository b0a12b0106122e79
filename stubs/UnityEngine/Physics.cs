// Stand-in for Unity's UnityEngine.Physics, Ray and RaycastHit (engine not available here). The only 3D surface is
// the ground plane z = 0 (the battlefield is the x/y plane); it counts as being on every layer.
using System;

namespace UnityEngine {
    public struct Ray {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        internal Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = new RaycastHit();
            float dz = ray.direction.z;
            if (Math.Abs(dz) < 1e-8f) {
                return false;
            }
            float t = -ray.origin.z / dz;
            if (t < 0f || t > maxDistance) {
                return false;
            }
            hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t };
            return true;
        }
    }
}
