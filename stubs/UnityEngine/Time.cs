// Stand-in for Unity's UnityEngine.Time (engine not available here). The frame loop (EngineLoop.Step) advances it.
namespace UnityEngine {
    public static class Time {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        internal static int frameCount { get; private set; }

        public static float timeScale {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float realDelta) {
            deltaTime = realDelta * scale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset() {
            scale = 1f;
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
