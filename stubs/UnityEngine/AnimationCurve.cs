// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe (engine not available here): Hermite interpolation
// between keys, clamped to the first and last key.
using System;

namespace UnityEngine {
    /// <summary>
    /// Past either end of the curve the end key's value is held, like Unity's default clamp mode;
    /// this stub has no preWrapMode or postWrapMode to loop or ping-pong.
    /// </summary>
    [Serializable]
    public struct Keyframe {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent) {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public float Evaluate(float time) {
            if (keys.Length == 0) {
                return 0f;
            }
            if (time <= keys[0].time) {
                return keys[0].value;
            }
            for (int i = 0; i < keys.Length - 1; i++) {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time <= b.time) {
                    float dt = b.time - a.time;
                    if (dt <= 0f) {
                        return b.value;
                    }
                    float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                    return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                        + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
