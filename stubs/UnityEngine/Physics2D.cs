// Stand-in for Unity's UnityEngine.Physics2D and RaycastHit2D (engine not available here). Queries test the circle
// and box colliders of the scene in the x/y plane; each frame the engine loop sends trigger and collision messages
// for touching pairs in which at least one collider has a Rigidbody2D. There is no physical response.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct RaycastHit2D {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// This stub always gives the collider's own transform; Unity gives the transform of the
        /// attached Rigidbody2D when there is one, and the collider's otherwise.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics2D {
        // All layers but "Ignore Raycast" (2), as in Unity.
        internal const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> ActiveColliders(int layerMask) {
            var list = new List<Collider2D>();
            foreach (Component c in Engine.components) {
                if (c is Collider2D col && col.enableCalled && !col.destroyed && (layerMask & (1 << col.gameObject.layer)) != 0) {
                    list.Add(col);
                }
            }
            return list;
        }

        // A zero direction (or zero distance) makes this an overlap query of the circle at origin.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction) {
            return CircleCastAll(origin, radius, direction, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
            return Cast(origin, Math.Max(0f, radius), direction, distance, layerMask);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) {
            return RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            return Cast(origin, 0f, direction, distance, layerMask);
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle) {
            return OverlapBoxAll(point, size, angle, DefaultRaycastLayers);
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask) {
            Shape2D box = Shape2D.Box(point, new Vector2(Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f), angle * Mathf.Deg2Rad);
            var found = new List<Collider2D>();
            foreach (Collider2D c in ActiveColliders(layerMask)) {
                if (Shape2D.Overlap(box, c.WorldShape())) {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
            float length = direction.sqrMagnitude < 1e-12f || float.IsNaN(distance) ? 0f : Math.Min(distance, 1e7f);
            Vector2 dir = length > 0f ? direction.normalized : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders(layerMask)) {
                float? t = length > 0f
                    ? c.WorldShape().Sweep(origin, dir, length, radius)
                    : (Shape2D.Overlap(Shape2D.Circle(origin, radius), c.WorldShape()) ? 0f : (float?)null);
                if (t != null) {
                    // For a circle cast, point here is the circle's centre at the moment of
                    // contact (origin itself for an overlap query); Unity's point is where the
                    // circle touches the collider's surface. For a plain ray the two agree.
                    hits.Add(new RaycastHit2D { collider = c, distance = t.Value, point = origin + dir * t.Value });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        // One physics step of the frame loop: Enter/Stay/Exit messages for triggers and collisions.
        internal static void Simulate() {
            // Colliders on every layer are paired here and no layer collision matrix is applied,
            // whereas Unity skips pairs whose layers are set not to collide.
            List<Collider2D> all = ActiveColliders(~0);
            var shapes = new Shape2D[all.Count];
            var bodies = new Rigidbody2D[all.Count];
            for (int i = 0; i < all.Count; i++) {
                shapes[i] = all[i].WorldShape();
                bodies[i] = all[i].attachedRigidbody;
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            var order = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    if (bodies[i] == null && bodies[j] == null) {
                        continue;
                    }
                    if (bodies[i] != null && bodies[i] == bodies[j]) {
                        continue;
                    }
                    if (Shape2D.Overlap(shapes[i], shapes[j])) {
                        var key = Key(all[i], all[j]);
                        now.Add(key);
                        order.Add(key);
                    }
                }
            }
            var previous = contacts;
            contacts = now;
            foreach (var pair in order) {
                Notify(pair, previous.Contains(pair) ? "Stay" : "Enter");
            }
            foreach (var pair in previous) {
                if (!now.Contains(pair)) {
                    Notify(pair, "Exit");
                }
            }
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) {
            return a.instanceId < b.instanceId ? (a, b) : (b, a);
        }

        static void Notify((Collider2D a, Collider2D b) pair, string phase) {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            if (trigger) {
                Send(pair.a, "OnTrigger" + phase + "2D", pair.b);
                Send(pair.b, "OnTrigger" + phase + "2D", pair.a);
            } else {
                Send(pair.a, "OnCollision" + phase + "2D", new Collision2D(pair.b));
                Send(pair.b, "OnCollision" + phase + "2D", new Collision2D(pair.a));
            }
        }

        // To the scripts of the collider's object and, if elsewhere, of its rigidbody's object.
        static void Send(Collider2D self, string message, object arg) {
            if (self.destroyed) {
                return;
            }
            GameObject own = self.gameObject;
            Rigidbody2D body = self.attachedRigidbody;
            SendTo(own, message, arg);
            if (body != null && body.gameObject != own) {
                SendTo(body.gameObject, message, arg);
            }
        }

        static void SendTo(GameObject go, string message, object arg) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) {
                    Messages.Send(mb, message, arg);
                }
            }
        }

        internal static void Reset() { contacts = new HashSet<(Collider2D, Collider2D)>(); }
    }
}
