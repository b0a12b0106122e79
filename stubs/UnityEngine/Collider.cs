// Stand-in for Unity's UnityEngine.Collider (engine not available here): a 3D collider that only holds its state.
namespace UnityEngine {
    public class Collider : Behaviour { }
}
