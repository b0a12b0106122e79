// Stand-in for TrueSync's TrueSync.TSVector (lockstep library not available here): a 3D vector of FP.
using UnityEngine;

namespace TrueSync {
    public struct TSVector {
        public FP x;
        public FP y;
        public FP z;

        public TSVector(FP x, FP y, FP z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3 ToVector() {
            return new Vector3(x.AsFloat(), y.AsFloat(), z.AsFloat());
        }
    }
}
