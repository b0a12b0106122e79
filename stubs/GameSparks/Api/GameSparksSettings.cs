// Stand-in for GameSparks' GameSparksSettings (GameSparks SDK not available here).
namespace GameSparks.Api {
    public static class GameSparksSettings {
        /// <summary>
        /// Preview or live backend. The in-process backend stand-in is the only backend here and
        /// serves both.
        /// </summary>
        public static bool PreviewBuild { get; set; }
    }
}
