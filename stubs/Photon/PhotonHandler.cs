// Stand-in for PUN's PhotonHandler (PUN not available here): the hidden object that runs PUN's part of each frame.
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Each frame hands the messages from the relay to PhotonNetwork, on the main thread. While
/// connected to the relay, a frame takes no less wall-clock time than its deltaTime: the game
/// processes of the two players then share one clock, so messages meet the frames they are meant
/// for. During a lockstep session with other players, TrueSync's exchange of inputs keeps the pace
/// instead.
/// </summary>
internal class PhotonHandler : MonoBehaviour {
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private double paced;

    private void Update() {
        if (PhotonNetwork.OnRelay && !TrueSync.TrueSyncManager.PacesFrames) {
            double due = paced + Time.deltaTime;
            double now = clock.Elapsed.TotalSeconds;
            if (now < due) {
                Thread.Sleep(System.TimeSpan.FromSeconds(due - now));
                paced = due;
            } else {
                paced = now;
            }
        }
        PhotonNetwork.DispatchIncoming();
    }
}
