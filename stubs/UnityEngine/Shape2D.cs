// Part of the Unity engine stand-in: 2D geometry for Physics2D (circles and rotated boxes in the x/y plane).
using System;

namespace UnityEngine {
    internal struct Shape2D {
        internal bool isCircle;
        internal Vector2 center;
        internal float radius;
        internal Vector2 half;
        internal Vector2 u;   // box x axis
        internal Vector2 v;   // box y axis

        internal static Shape2D Circle(Vector2 c, float r) {
            return new Shape2D { isCircle = true, center = c, radius = r };
        }

        internal static Shape2D Box(Vector2 c, Vector2 half, float angle) {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return new Shape2D { center = c, half = half, u = new Vector2(cos, sin), v = new Vector2(-sin, cos) };
        }

        internal Vector2 AabbExtents() {
            if (isCircle) {
                return new Vector2(radius, radius);
            }
            return new Vector2(Math.Abs(u.x) * half.x + Math.Abs(v.x) * half.y, Math.Abs(u.y) * half.x + Math.Abs(v.y) * half.y);
        }

        Vector2 ToLocal(Vector2 p) {
            Vector2 d = p - center;
            return new Vector2(Vector2.Dot(d, u), Vector2.Dot(d, v));
        }

        internal static bool Overlap(Shape2D a, Shape2D b) {
            if (a.isCircle && b.isCircle) {
                float r = a.radius + b.radius;
                return (a.center - b.center).sqrMagnitude <= r * r;
            }
            if (a.isCircle || b.isCircle) {
                Shape2D c = a.isCircle ? a : b, box = a.isCircle ? b : a;
                Vector2 l = box.ToLocal(c.center);
                var closest = new Vector2(Mathf.Clamp(l.x, -box.half.x, box.half.x), Mathf.Clamp(l.y, -box.half.y, box.half.y));
                return (l - closest).sqrMagnitude <= c.radius * c.radius;
            }
            // Separating axis test over the four box axes.
            foreach (Vector2 axis in new[] { a.u, a.v, b.u, b.v }) {
                float ra = a.half.x * Math.Abs(Vector2.Dot(a.u, axis)) + a.half.y * Math.Abs(Vector2.Dot(a.v, axis));
                float rb = b.half.x * Math.Abs(Vector2.Dot(b.u, axis)) + b.half.y * Math.Abs(Vector2.Dot(b.v, axis));
                if (Math.Abs(Vector2.Dot(b.center - a.center, axis)) > ra + rb) {
                    return false;
                }
            }
            return true;
        }

        // Distance along the segment (origin, unit dir, length) at which a circle of `sweep` radius moved along it first
        // touches this shape; null if it never does. 0 when it touches at the start.
        internal float? Sweep(Vector2 origin, Vector2 dir, float length, float sweep) {
            if (isCircle) {
                return SegmentCircle(origin, dir, length, center, radius + sweep);
            }
            Vector2 o = ToLocal(origin);
            var d = new Vector2(Vector2.Dot(dir, u), Vector2.Dot(dir, v));
            float? best = SegmentBox(o, d, length, new Vector2(half.x + sweep, half.y));
            best = Min(best, SegmentBox(o, d, length, new Vector2(half.x, half.y + sweep)));
            if (sweep > 0f) {
                foreach (Vector2 corner in new[] { new Vector2(half.x, half.y), new Vector2(-half.x, half.y),
                        new Vector2(half.x, -half.y), new Vector2(-half.x, -half.y) }) {
                    best = Min(best, SegmentCircle(o, d, length, corner, sweep));
                }
            }
            return best;
        }

        static float? Min(float? a, float? b) {
            if (a == null) {
                return b;
            }
            if (b == null) {
                return a;
            }
            return Math.Min(a.Value, b.Value);
        }

        static float? SegmentCircle(Vector2 o, Vector2 d, float length, Vector2 c, float r) {
            Vector2 m = o - c;
            float cc = m.sqrMagnitude - r * r;
            if (cc <= 0f) {
                return 0f;
            }
            float b = Vector2.Dot(m, d);
            float disc = b * b - cc;
            if (b > 0f || disc < 0f) {
                return null;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t <= length ? t : (float?)null;
        }

        static float? SegmentBox(Vector2 o, Vector2 d, float length, Vector2 h) {
            float tMin = 0f, tMax = length;
            for (int i = 0; i < 2; i++) {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, hi = i == 0 ? h.x : h.y;
                if (Math.Abs(di) < 1e-8f) {
                    if (oi < -hi || oi > hi) {
                        return null;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) {
                    (t1, t2) = (t2, t1);
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) {
                    return null;
                }
            }
            return tMin;
        }
    }
}
