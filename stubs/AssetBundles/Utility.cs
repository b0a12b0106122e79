// Stand-in for the AssetBundles helper's Utility (Unity asset bundles not available here).
using UnityEngine;

namespace AssetBundles {
    public static class Utility {
        /// <summary>
        /// The bundle folder name of the running platform: the RuntimePlatform name without its
        /// "Player"/"Editor" suffix (e.g. Android, Windows, Linux, OSX), and iOS for iPhone.
        /// </summary>
        public static string GetPlatformName() {
            string name = Application.platform.ToString();
            if (name == "IPhonePlayer") {
                return "iOS";
            }
            foreach (string suffix in new[] { "Player", "Editor" }) {
                if (name.EndsWith(suffix) && name.Length > suffix.Length) {
                    return name.Substring(0, name.Length - suffix.Length);
                }
            }
            return name;
        }
    }
}
