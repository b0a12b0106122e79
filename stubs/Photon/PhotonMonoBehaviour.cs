// Stand-in for Photon PUN's Photon.MonoBehaviour (PUN not available here).
namespace Photon {
    public class MonoBehaviour : UnityEngine.MonoBehaviour {
        /// <summary>
        /// The PhotonView on this GameObject, null when there is none (or it was destroyed).
        /// </summary>
        public PhotonView photonView {
            get { return GetComponent<PhotonView>(); }
        }
    }
}
