// Stand-in for Unity's UnityEngine.Collision2D (engine not available here): the other side of a collision.
namespace UnityEngine {
    public class Collision2D {
        internal Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; }
    }
}
