// Stand-in for TrueSync's TrueSync.TSVector2 (lockstep library not available here): a 2D vector of FP.
using UnityEngine;

namespace TrueSync {
    public struct TSVector2 {
        public FP x;
        public FP y;

        public TSVector2(FP x, FP y) {
            this.x = x;
            this.y = y;
        }

        public Vector2 ToVector() {
            return new Vector2(x.AsFloat(), y.AsFloat());
        }

        public static TSVector2 operator *(TSVector2 v, FP scale) {
            return new TSVector2(v.x * scale, v.y * scale);
        }
    }
}
