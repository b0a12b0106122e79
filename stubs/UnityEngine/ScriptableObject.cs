// Stand-in for Unity's UnityEngine.ScriptableObject (engine not available here).
namespace UnityEngine {
    public class ScriptableObject : Object { }
}
