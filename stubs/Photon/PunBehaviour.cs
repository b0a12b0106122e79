// Stand-in for Photon PUN's Photon.PunBehaviour (PUN not available here).
namespace Photon {
    /// <summary>
    /// PhotonNetwork calls these on every PunBehaviour of the scene when the matching event happens.
    /// </summary>
    public class PunBehaviour : MonoBehaviour {
        public virtual void OnConnectedToMaster() {
        }

        public virtual void OnDisconnectedFromPhoton() {
        }

        public virtual void OnJoinedLobby() {
        }

        public virtual void OnCreatedRoom() {
        }

        public virtual void OnJoinedRoom() {
        }

        public virtual void OnLeftRoom() {
        }

        /// <summary>
        /// codeAndMsg holds the error code (short) and the message (string).
        /// </summary>
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
        }

        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
        }
    }
}
