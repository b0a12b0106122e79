// Stand-in for Unity's UnityEngine.Networking (UNet) NetworkManager, NetworkClient and NetworkConnection (engine not
// available here). Compile surface only: the game never starts UNet, so the callbacks are never raised.
using System.Collections.Generic;

namespace UnityEngine.Networking {
    public class NetworkConnection { }

    public class NetworkClient { }

    public class NetworkManager : MonoBehaviour {
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
        public virtual void OnClientSceneChanged(NetworkConnection conn) { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopClient() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
    }
}
