// Stand-in for Unity's UnityEngine.Debug (engine not available here). Logs go to standard error, so that
// standard output stays the player's view.
using System;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }

        // Lines are drawn only in the editor's scene view; there is no view here.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(string prefix, object message) {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
