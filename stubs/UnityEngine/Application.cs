// Stand-in for Unity's UnityEngine.Application and RuntimePlatform (engine not available here). The game runs as a
// Linux/Windows/macOS player; its data folder is the current directory.
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application {
        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }

        public static RuntimePlatform platform {
            get {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }
    }
}
