// Stand-in for the AssetBundles helper's AssetBundleManager (Unity asset bundles not available here): bundles are folders on this machine.
using System;
using System.IO;
using UnityEngine;

namespace AssetBundles {
    /// <summary>
    /// The source URL stands for the local folder named by the setting WARZONE_BUNDLES (default
    /// Application.dataPath, the game's data folder). A bundle is a subfolder of it whose name matches the
    /// bundle name ignoring case (bundle names are lower case), and a text asset is the file
    /// &lt;bundle&gt;/&lt;assetName&gt;.json, e.g. data/DataTable/unitData.json for bundle "datatable".
    /// </summary>
    public static class AssetBundleManager {
        public enum LogMode {
            All,
            JustErrors
        }

        public static LogMode logMode = LogMode.All;

        private static string sourceURL;
        private static string localFolder;

        public static void SetSourceAssetBundleURL(string url) {
            sourceURL = url;
            localFolder = null;
        }

        /// <summary>
        /// Resolves the local folder of the source URL. The folder is read directly, so there is no
        /// manifest download to wait for and the result is null.
        /// </summary>
        public static AssetBundleLoadAssetOperation Initialize() {
            if (string.IsNullOrEmpty(sourceURL)) {
                Debug.LogError("AssetBundleManager: no source URL set.");
                return null;
            }
            string root = Environment.GetEnvironmentVariable("WARZONE_BUNDLES");
            if (string.IsNullOrEmpty(root)) {
                root = Application.dataPath;
            }
            localFolder = Path.GetFullPath(root);
            if (!Directory.Exists(localFolder)) {
                Debug.LogError("AssetBundleManager: bundle folder " + localFolder + " for " + sourceURL + " does not exist.");
            } else if (logMode == LogMode.All) {
                Debug.Log("AssetBundleManager: bundles of " + sourceURL + " are read from " + localFolder);
            }
            return null;
        }

        /// <summary>
        /// Only text assets (TextAsset) are kept in the local bundles. Null before Initialize or for
        /// another asset type; an operation with no asset when the bundle has no such asset.
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type) {
            if (localFolder == null) {
                Debug.LogError("AssetBundleManager: LoadAssetAsync before Initialize.");
                return null;
            }
            if (type != typeof(TextAsset)) {
                Debug.LogError("AssetBundleManager: bundle " + assetBundleName + " has no assets of type " + type);
                return null;
            }
            string bundleFolder = Path.Combine(localFolder, assetBundleName);
            foreach (string folder in Directory.Exists(localFolder) ? Directory.GetDirectories(localFolder) : new string[0]) {
                if (string.Equals(Path.GetFileName(folder), assetBundleName, StringComparison.OrdinalIgnoreCase)) {
                    bundleFolder = folder;
                }
            }
            string path = Path.Combine(bundleFolder, assetName + ".json");
            if (!File.Exists(path)) {
                Debug.LogError("AssetBundleManager: there is no asset " + assetName + " in bundle " + assetBundleName + " (" + path + ").");
                return new AssetBundleLoadAssetOperation(null);
            }
            if (logMode == LogMode.All) {
                Debug.Log("AssetBundleManager: loading " + path);
            }
            return new AssetBundleLoadAssetOperation(new TextAsset(File.ReadAllText(path)));
        }
    }
}
