// Stand-in for the AssetBundles helper's AssetBundleLoadAssetOperation (Unity asset bundles not available here): one asset loaded from a local bundle.
using System.Collections;

namespace AssetBundles {
    /// <summary>
    /// The asset is read when the operation is made, so as a coroutine step it is done at once.
    /// </summary>
    public class AssetBundleLoadAssetOperation : IEnumerator {
        private readonly UnityEngine.Object asset;

        internal AssetBundleLoadAssetOperation(UnityEngine.Object asset) {
            this.asset = asset;
        }

        public object Current {
            get { return null; }
        }

        public bool MoveNext() {
            return false;
        }

        public void Reset() {
        }

        /// <summary>
        /// The loaded asset, or null when there is none or it is not a T.
        /// </summary>
        public T GetAsset<T>() where T : UnityEngine.Object {
            return asset as T;
        }
    }
}
