// Stand-in for Unity's UnityEngine.Transform (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        [SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // A RectTransform added to a GameObject replaces its plain Transform.
        internal void TakeOver(Transform old) {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            foreach (Transform c in old.children) {
                c.parentTransform = this;
                children.Add(c);
            }
            old.children.Clear();
            old.parentTransform = null;
        }

        public Vector3 localPosition {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        internal Quaternion localRotation {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value.Normalized(); }
        }

        public Vector3 localScale {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position {
            get { return parentTransform != null ? parentTransform.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation {
            get { return parentTransform != null ? parentTransform.rotation * m_LocalRotation : m_LocalRotation; }
            set {
                Quaternion q = value.Normalized();
                m_LocalRotation = parentTransform != null ? (Quaternion.Inverse(parentTransform.rotation) * q).Normalized() : q;
            }
        }

        /// <summary>
        /// Multiplies the local scales axis by axis up the parent chain and ignores rotation. Unity
        /// derives lossyScale from the world matrix, so the two differ under a rotated parent with
        /// non-uniform scale.
        /// </summary>
        internal Vector3 lossyScale {
            get {
                if (parentTransform == null) {
                    return m_LocalScale;
                }
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        internal Vector3 forward { get { return rotation * Vector3.forward; } }

        internal Vector3 TransformPoint(Vector3 p) {
            Vector3 v = m_LocalRotation * new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z) + m_LocalPosition;
            return parentTransform != null ? parentTransform.TransformPoint(v) : v;
        }

        internal Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 v = parentTransform != null ? parentTransform.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal Transform root {
            get {
                Transform t = this;
                while (t.parentTransform != null) {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays) {
            if (newParent == parentTransform) {
                return;
            }
            for (Transform t = newParent; t != null; t = t.parentTransform) {
                if (t == this) {
                    Debug.LogError("SetParent: a transform cannot become a child of its own child.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) {
                newParent.children.Add(this);
                gameObject.SetSceneRecursive(newParent.gameObject.sceneName);
            }
            if (worldPositionStays) {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.RefreshTree(gameObject);
        }

        public void Translate(Vector3 translation) {
            position += rotation * translation;
        }

        // Rotates about the object's own axes.
        public void Rotate(Vector3 eulers) {
            localRotation = m_LocalRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void Rotate(Vector3 axis, float angle) {
            localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        // Turns the forward (z) axis towards the point, keeping the up axis as close to world up as possible.
        public void LookAt(Vector3 worldPosition) {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) {
                rotation = Quaternion.LookRotation(dir, Vector3.up);
            }
        }

        /// <summary>
        /// Enumerates a copy of the child list, so reparenting during a foreach does not change
        /// what is visited. Unity's enumerator reads childCount and GetChild live on each step.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
