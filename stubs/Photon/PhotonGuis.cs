// Stand-in for Photon PUN's debug GUI components PhotonLagSimulationGui and PhotonStatsGui (PUN not available here).
// They only draw on screen in Unity; there is no screen here, so adding one changes nothing else.
using UnityEngine;

public class PhotonLagSimulationGui : MonoBehaviour {
}

public class PhotonStatsGui : MonoBehaviour {
}
