// Stand-in for TrueSync's TrueSync.TSTransform2D (lockstep library not available here).
using UnityEngine;

namespace TrueSync {
    /// <summary>
    /// Fixed-point 2D position and rotation (degrees about z) of the GameObject; each change is
    /// written to its Transform. Both start from the Transform when first changed.
    /// </summary>
    public class TSTransform2D : MonoBehaviour {
        private bool initialized;
        private TSVector2 position;
        private FP rotation;

        /// <summary>
        /// Moves by the given offset in world space.
        /// </summary>
        public void Translate(TSVector2 translation) {
            Initialize();
            position = new TSVector2(position.x + translation.x, position.y + translation.y);
            Vector3 current = transform.position;
            transform.position = new Vector3(position.x.AsFloat(), position.y.AsFloat(), current.z);
        }

        /// <summary>
        /// Turns by the given angle in degrees about the z axis.
        /// </summary>
        public void Rotate(FP angle) {
            Initialize();
            rotation = rotation + angle;
            transform.rotation = Quaternion.Euler(0f, 0f, rotation.AsFloat());
        }

        private void Initialize() {
            if (initialized) {
                return;
            }
            Vector3 start = transform.position;
            position = new TSVector2(start.x, start.y);
            rotation = transform.rotation.eulerAngles.z;
            initialized = true;
        }
    }
}
