// Stand-in for Unity's UnityEngine.Camera (engine not available here). Projection: orthographic along the camera's
// forward axis (default: looking down +z onto the x/y battlefield). The view is 2 * orthographicSize world units
// high and Screen.width / Screen.height times that wide, centred on the camera; screen pixels have their origin at
// the bottom left, viewport coordinates run 0..1, and z is the distance in front of the camera.
namespace UnityEngine {
    public sealed class Camera : Behaviour {
        [SerializeField] float m_OrthographicSize = 10f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Object o in Engine.FindObjects(typeof(Camera))) {
                    var cam = (Camera)o;
                    if (cam.enabled && cam.tag == "MainCamera") {
                        return cam;
                    }
                }
                return null;
            }
        }

        float ViewHeight { get { return 2f * m_OrthographicSize; } }
        float ViewWidth { get { return ViewHeight * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(l.x / ViewWidth + 0.5f, l.y / ViewHeight + 0.5f, l.z);
        }

        Vector3 ViewportToWorldPoint(Vector3 viewport) {
            var l = new Vector3((viewport.x - 0.5f) * ViewWidth, (viewport.y - 0.5f) * ViewHeight, viewport.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        Vector3 ScreenToWorldPoint(Vector3 position) {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        // A ray from the camera plane at that screen point, along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 position) {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }
}
