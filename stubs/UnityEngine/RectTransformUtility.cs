// Stand-in for Unity's UnityEngine.RectTransformUtility (engine not available here).
namespace UnityEngine {
    public static class RectTransformUtility {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
            return cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
        }
    }
}
