// Stand-in for Unity's UnityEngine.Transform and Space (engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space { World, Self }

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

        public Quaternion localRotation {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value.Normalized(); }
        }

        public Vector3 localScale {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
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

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale {
            get {
                if (parentTransform == null) {
                    return m_LocalScale;
                }
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) {
            Vector3 v = m_LocalRotation * new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z) + m_LocalPosition;
            return parentTransform != null ? parentTransform.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 v = parentTransform != null ? parentTransform.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root {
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

        // Child by name; a path "a/b" walks down several levels.
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                Transform next = null;
                foreach (Transform c in t.children) {
                    if (c.name == part) {
                        next = c;
                        break;
                    }
                }
                if (next == null) {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo) {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

        public void Rotate(Vector3 eulers, Space relativeTo) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) {
                localRotation = m_LocalRotation * q;
            } else {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) {
                localRotation = m_LocalRotation * q;
            } else {
                rotation = q * rotation;
            }
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
